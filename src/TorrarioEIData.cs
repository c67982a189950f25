/*
 * Stores one int as four scrambled big-endian bytes through the TorrarioEData helpers. All
 * arithmetic and comparison decodes both sides with Get, works on plain ints and, for arithmetic,
 * encodes the result again. Set(int) picks a fresh random key each time, so the same value is
 * stored as different bytes from one call to the next.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class TorrarioEIData : TorrarioEData//sealed:派生禁止
{
    public TorrarioEIData() 
    {
        m_Type = eTYPE.INT;
    }

    public TorrarioEIData(byte[] data) 
    {
        m_Type = eTYPE.INT;
        Set(data);
    }

    public TorrarioEIData(int data)
    {
        m_Type = eTYPE.INT;
        Set(data);
    }

    public TorrarioEIData(TorrarioEIData data)
    {
        m_Type = eTYPE.INT;
        Copy(data);
    }

    /// <summary>
    /// Rotates each stored byte back left by its key and shifts it in as the next lower byte, so
    /// the four bytes rebuild the int big-endian, negative values included.
    /// </summary>
    public int Get()
    {
        int ret = 0;
        int sum = 0;
        int key = m_Cipher;

        for (int i = 0; i < m_ArrayL; i++)
        {
            byte t1 = m_Array[i];
            byte rot = RotationL(t1, key);
            ret <<= 1 * 8;
            ret += rot;
            sum += t1;
            key++;
            key &= 0xff;
        }
        return ret;
    }

    /* 暗号化して保存 */
    public void Set(int data)
    {
        /* ビッグ・エンディアン */
        byte[] b = new byte[4];

        b[0] = (byte)(((data & 0xff000000) >> 24) & 0xff);
        b[1] = (byte)(((data & 0x00ff0000) >> 16) & 0xff);
        b[2] = (byte)(((data & 0x0000ff00) >> 8) & 0xff);
        b[3] = (byte)(((data & 0x000000ff) >> 0) & 0xff);

        // Random.value lies in 0 to 1 inclusive, so the starting key is between 0 and 31.
        float f = UnityEngine.Random.value * 31;
        int key = (int)f;

        SetEncData(b, 0, 4, key);
    }

    /// <summary>
    /// Reads a packed form: the key in data[0], the 16-bit sum in data[1] and data[2] with the high
    /// byte first, and the four scrambled bytes in data[3] to data[6], stored without rotating or
    /// checking.
    /// </summary>
    public void Set(byte[] data)
    {
        m_ArrayL = 4;
        m_Array = new byte[m_ArrayL];
        for (int i = 0; i < m_ArrayL; i++)
        {
            m_Array[i] = data[i+3];
        }
        m_Cipher = data[0];
        int sumHigh = data[1];
        int sumLow = data[2];
        sumHigh &= 0xff;
        sumLow &= 0xff;
        m_Sum = (sumHigh << 8) | sumLow;
    }

    /* データ加算 */
    public void Add(TorrarioEIData eidata)
    {
        int t0 = Get();
        int t1 = eidata.Get();
        // Adds as plain ints, so a result past int range wraps in C#'s default unchecked context;
        // the sum is then stored again under a new key.
        Set(t0 + t1);
    }

    /* データ減算 */
    public void Sub(TorrarioEIData eidata)
    {
        int t0 = Get();
        int t1 = eidata.Get();
        Set(t0 - t1);
    }

    /* データ乗算 */
    public void Mul(TorrarioEIData eidata)
    {
        int t0 = Get();
        int t1 = eidata.Get();
        Set(t0 * t1);
    }

    /* データ以上判定 */
    public bool Ge(TorrarioEIData eidata)
    {
        int t0 = Get();
        int t1 = eidata.Get();
        if (t0 >= t1)
        {
            return true;
        }
        return false;
    }

    /* データ超過判定 */
    public bool Gt(TorrarioEIData eidata)
    {
        int t0 = Get();
        int t1 = eidata.Get();
        if (t0 > t1)
        {
            return true;
        }
        return false;
    }

    /* データ以下判定 */
    public bool Le(TorrarioEIData eidata)
    {
        int t0 = Get();
        int t1 = eidata.Get();
        if (t0 <= t1)
        {
            return true;
        }
        return false;
    }

    /* データ未満判定 */
    public bool Lt(TorrarioEIData eidata)
    {
        int t0 = Get();
        int t1 = eidata.Get();
        if (t0 < t1)
        {
            return true;
        }
        return false;
    }

    /* データ等値判定 */
    public bool Eq(TorrarioEIData eidata)
    {
        int t1 = eidata.Get();
        int t0 = Get();
        if (t0 == t1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same test as IsZero: true only when the decoded value is 0.
    /// </summary>
    public bool Tst()
    {
        int t0 = Get();
        if (t0 == 0)
        {
            return true;
        }
        return false;
    }

    public bool IsZero()
    {
        int t0 = Get();
        if (t0 == 0)
        {
            return true;
        }
        return false;
    }
};
