/*
 * Holds an open FileStream with its access, mode and path, and offers thin read, write, size,
 * flush and close calls on it. The stream comes in through the public mfs field and must be
 * assigned before any of these methods is used.
 */
using System;
using System.IO;
using UnityEngine;
using Torrario.Common;

namespace Torrario.System
{
    /*
     * FileIO読み込みクラス
    */
    public sealed class TorrarioFileObject
    {
        public FileStream mfs;
 		public FileAccess mfa;
        public FileMode mfm;
        public String mPath;
        public int mFileSize;

        public TorrarioFileObject()
        {
        }

        /* サイズ取得 */
        public int GetSize()
        {
            // Casts the stream length to int, so the size is exact only below 2^31 bytes.
            return (int)mfs.Length;
        }

        /* ファイルクローズ */
        public bool Close()
        {
            mfs.Dispose();
            return true;
        }

        /* ファイルフラッシュ */
        public bool Flush()
        {
            mfs.Flush();
            return true;
        }

        /* 読み込み */
        public int ReadByte(Byte[] readBuf, int readSize)
        {
            if(readBuf == null)
            {
                return 0;
            }

            // Reads up to readSize bytes into the start of readBuf and returns the count actually
            // read, which can be less than readSize and is 0 at end of stream.
            int length = mfs.Read(readBuf, 0, readSize);
            return length;
        }

        /* 書き込み */
        public bool WriteByte(Byte[] writeBuf)
        {    
            if(writeBuf == null)
            {
                return false;
            }
            TorrarioDebug.Log("WriteByte (" + writeBuf.Length + ")");
            mfs.Write(writeBuf, 0, writeBuf.Length);
            return true;
        }
    };
} // Torrario.System
