/*
 * Keeps a string as its UTF-8 bytes, scrambled with a random starting key using the base class
 * rotation. Get rotates the bytes back and decodes them, and the Eq overloads compare the decoded
 * strings with ordinal equality.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public sealed class TorrarioESData : TorrarioEData//sealed:派生禁止
{
    public TorrarioESData() 
    {
        m_Type = eTYPE.STR;
    }

    public TorrarioESData(string data)
    {
        m_Type = eTYPE.STR;
        Set(data);
    }

    public string Get()
    {
        Byte[] sts = new Byte[m_ArrayL];
        int sum = 0;
        int key = m_Cipher;

        for (int i = 0; i < m_ArrayL; i++)
        {
            byte t1 = m_Array[i];
            byte rot = RotationL(t1, key);
            sts[i] = rot;
            sum += t1;
            key++;
            key &= 0xff;
        }
        return UTF8Encoding.UTF8.GetString(sts);
    }

    /* 暗号化して保存 */
    public void Set(string data)
    {
        // Each UTF-8 byte gets its own key, so a 3-byte character uses three consecutive keys; an
        // empty string stores no bytes.
        Byte[] b = System.Text.Encoding.UTF8.GetBytes(data);
        int size = b.Length;

        float f = UnityEngine.Random.value * 31;
        int key = (int)f;

        SetEncData(b, 0, size, key);
    }

    /* データ等値判定 */
    public bool Eq(TorrarioESData esdata)
    {
        // Throws if esdata is null, since Get is called on it before anything else.
        string o = esdata.Get();
        string m = Get();
        if (m.Equals(o))
        {
            return true;
        }
        return false;
    }
    /* データ等値判定 */
    public bool Eq(string sdata)
    {
        string m = Get();
        if (m.Equals(sdata))
        {
            return true;
        }
        return false;
    }
};
