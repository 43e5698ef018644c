/*
 * Writes int and float values as four little-endian bytes into an existing array at a given
 * offset, whatever the machine's byte order.
 */
using System;
using System.Buffers.Binary;

namespace DRANEVIO
{
    /// <summary>
    /// 数值写入字节数组(小端), BitConverter 读取的逆操作
    /// </summary>
    public static class MyBitConvert
    {
        public static void Int32InBytes(int value, byte[] bytes, int offset)
        {
            // Throws if fewer than four bytes remain after offset.
            BinaryPrimitives.WriteInt32LittleEndian(bytes.AsSpan(offset), value);
        }

        public static void SingleInBytes(float value, byte[] bytes, int offset)
        {
            BinaryPrimitives.WriteSingleLittleEndian(bytes.AsSpan(offset), value);
        }
    }
}
