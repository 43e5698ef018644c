/*
 * Fills the first bytessize bytes of any array with the low byte of val. The count is capped at
 * the array's byte length, and a null buffer or a zero count leaves the array untouched.
 */
using System;

namespace DRANEVIO
{
    /// <summary>
    /// 数组初始赋值类
    /// </summary>
    public class ArrayInitialize
    {
        public static void memset(Array buffer, int val, int bytessize)
        {
            if (buffer == null || bytessize == 0)
                return;
            int nSize = Buffer.ByteLength(buffer);
            // Caps the count at the real byte size. For example, an int[4] has 16 bytes, so a
            // request for 100 bytes writes only 16.
            bytessize = bytessize > nSize ? nSize : bytessize;
            byte[] datalist = new byte[bytessize];
            Buffer.BlockCopy(buffer,0,datalist,0,bytessize);
            for (int i = 0; i < bytessize; i++)
            {
                // The cast keeps only the low 8 bits, so val 0x1FF writes 0xFF into every byte.
                datalist[i] = (byte)val;
            }
            Buffer.BlockCopy(datalist, 0, buffer, 0, bytessize);
        }
    }
}
