/*
 * Keeps values in memory only in scrambled form. Each payload byte is rotated right by its own
 * key, which starts at the stored cipher and grows by one per byte, and a sum of the scrambled
 * bytes is kept beside them. Subclasses encode and decode their value types through these helpers.
 * GetArray and SetArray move the scrambled bytes, key and sum in and out as one flat byte array.
 */
using System;
using UnityEngine;

/*
 * データ抜き取り対策
 * インジェクト対策
*/

[Serializable]
public abstract class TorrarioEData
{
    public enum eTYPE : int
    {
        INT = 0,
        STR,
    };

    protected Byte[] m_Array;
    /// <summary>
    /// Rotation count for the first byte; byte i uses (m_Cipher + i) &amp; 0xff.
    /// </summary>
    protected int m_Cipher; 
    /// <summary>
    /// Sum of the stored, already rotated bytes, each taken as 0 to 255; SetArray checks against
    /// it.
    /// </summary>
    protected int m_Sum;
    protected int m_ArrayL;
    protected eTYPE m_Type;

    protected TorrarioEData()
    {
    }

    private eTYPE GetType()
    {
        return m_Type;
    }

    /* 右ローテ */
    protected byte RotationR(byte n, int rot)
    {
        // Rotates one bit per pass, so a count of 8 gives the input back; 0x01 rotated right by 1
        // is 0x80. RotationL undoes this for the same count.
        int a = n;
        for (int i = 0; i < rot; i++)
        {
            int lb = (a & 0x01) << 7;
            a >>= 1;
            a &= 0x7f;
            a |= lb;
        }
        return (byte)(a);
    }

    /* 左ローテ */
    protected byte RotationL(byte n, int rot)
    {
        int a = n;
        for (int i = 0; i < rot; i++)
        {
            int lb = (a & 0x80) >> 7;
            a <<= 1;
            a &= 0xfe;
            a |= lb;
        }
        return (byte)(a);
    }

    /// <summary>
    /// Takes bytes that are already scrambled, together with their key and sum, without rotating or
    /// checking them.
    /// </summary>
    public void Set(byte[] data, int idx, int size, int key, int sum)
    {
        m_ArrayL = size;
        m_Array = new Byte[size];
        for (int i = 0; i < size; i++)
        {
            m_Array[i] = data[i + idx];
        }
        m_Cipher = key;
        m_Sum = sum;
    }

    public void SetEncData(byte[] data,int idx, int size, int key)
    {
        m_ArrayL = size;
        m_Cipher = key;
        m_Array = new Byte[size];
        int sum = 0;
        for (int i = 0; i < size; i++)
        {
            byte b = data[i+idx];
            byte rot = RotationR(b, key);
            m_Array[i] = rot;
            /*注：unityがメモリを確保するとき符号を引き継ぐ仕様*/
            int i32 = rot;
            i32 &= 0x000000ff;
            sum += i32;
            // The key grows per byte and wraps at 256, so equal input bytes are stored
            // differently.
            key++;
            key &= 0xff;
        }
        m_Sum = sum;
    }

    public void Copy(TorrarioEData edata)
    {
        if (edata == null)
        {
            return;
        }
        m_Type = edata.m_Type;
        m_ArrayL = edata.m_ArrayL;
        m_Cipher = edata.m_Cipher;
        m_Sum = edata.m_Sum;
        // Allocates a new array so the copy shares no storage with the source.
        m_Array = new Byte[m_ArrayL];
        for (int i = 0; i < m_ArrayL; i++)
        {
            m_Array[i] = edata.m_Array[i];
        }
    }

    public static void SetByteArrayInt(int data, byte[] bArray, int idx)
    {
        bArray[idx    ] = (byte)(((data & 0xff000000) >> 24) & 0xff);
        bArray[idx + 1] = (byte)(((data & 0x00ff0000) >> 16) & 0xff);
        bArray[idx + 2] = (byte)(((data & 0x0000ff00) >> 8) & 0xff);
        bArray[idx + 3] = (byte)(((data & 0x000000ff) >> 0) & 0xff);
    }
    
    public static int GetByteArrayInt(byte[] bArray, int idx)
    {
        int i32 = 0;
        i32 |= bArray[idx    ] << 24;
        i32 |= bArray[idx + 1] << 16;
        i32 |= bArray[idx + 2] << 8;
        i32 |= bArray[idx + 3];
        return i32;
    }

    public byte[] GetArray()
    {
        // Layout: type, key, sum and length as big-endian 4-byte ints at offsets 0, 4, 8 and 12,
        // followed by the scrambled payload from offset 16.
        int length = (4+4+4+4) + m_ArrayL;
        byte[] bArray = new byte[length];
        SetByteArrayInt((int)m_Type, bArray, 0);
        SetByteArrayInt(m_Cipher, bArray, 4);
        SetByteArrayInt(m_Sum, bArray, 8);
        SetByteArrayInt(m_ArrayL, bArray, 12);
        for (int i=0; i < m_ArrayL; i++)
        {
            bArray[16 + i] = m_Array[i];
        }
        return bArray;
    }

    public bool SetArray(byte[] data)
    {
        m_Type = (eTYPE)GetByteArrayInt(data, 0);
        m_Cipher = GetByteArrayInt(data, 4);
        m_Sum = GetByteArrayInt(data, 8);
        m_ArrayL = GetByteArrayInt(data, 12);
        int sum = 0;
        m_Array = new Byte[m_ArrayL];
        for (int i = 0; i < m_ArrayL; i++)
        {
            byte b = data[16 + i];
            m_Array[i] = b;
            sum += b;
        }
        // The fields are replaced before this check, so a false result still leaves the new
        // contents in place.
        if (m_Sum == sum)
        {
            return true;
        }
        return false;
    }
};
