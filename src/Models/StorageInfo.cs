/*
 * Packs and unpacks records of three ulong values, Offset, Start and Size, in a byte-saving
 * format. Each record is one tag byte followed by the three values in that order. In the tag, bit
 * pairs 0-1, 2-3 and 4-5 give each value's width as 1, 2, 4 or 8 bytes, and the values use
 * BitConverter's machine byte order. Compress writes one record, UnCompress reads one and reports
 * its length, and the Parse methods walk a buffer of back-to-back records to its end.
 * GetFirstStart reads one Start field straight from a DiskFile's packed data without decoding the
 * whole list.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace DataRecoveryParser.Models
{
    [ProtoContract]
    public class StorageInfo
    {
        [ProtoMember(1, DataFormat = DataFormat.TwosComplement)]
        public ulong Offset { get; set; }

        [ProtoMember(2, DataFormat = DataFormat.TwosComplement)]
        public ulong Start { get; set; }

        [ProtoMember(3, DataFormat = DataFormat.TwosComplement)]
        public ulong Size { get; set; }

        /// <summary>
        /// 压缩帧类型信息（高效省内存）
        /// </summary>
        /// <param name="storage"></param>
        /// <returns></returns>
        public static byte[] Compress(StorageInfo storage)
        {
            // Example: Offset 0, Start 300 and Size 70000 give width codes 0, 1 and 2. The tag is
            // then 0 + 1*0x04 + 2*0x10 = 0x24, and the record is 1 + 1 + 2 + 4 = 8 bytes long.
            var offset = GetCompressData(storage.Offset);
            var start = GetCompressData(storage.Start);
            var size = GetCompressData(storage.Size);

            byte[] data = new byte[1 + offset.Item2 + start.Item2 + size.Item2];

            data[0] = (byte)(offset.Item1 * 0x01 + start.Item1 * 0x04 + size.Item1 * 0x10);
            offset.Item3.CopyTo(data, 1);
            start.Item3.CopyTo(data, 1 + offset.Item2);
            size.Item3.CopyTo(data, 1 + offset.Item2 + start.Item2);

            return data;
        }

        /// <summary>
        /// 解压缩帧类型信息（高效省内存）
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static Tuple<byte, StorageInfo> UnCompress(byte[] data, int offset)
        {
            // offset must point at a tag byte, and the values are read from the bytes after it; a
            // record cut short by the end of data makes BitConverter or the indexer throw.
            var tag = data[offset];

            var oLen = GetLengthFromTag(tag, 0);
            var sLen = GetLengthFromTag(tag, 1);
            var iLen = GetLengthFromTag(tag, 2);

            var storage = new StorageInfo
            {
                Offset = Extract(oLen, data, offset + 1),
                Start = Extract(sLen, data, offset + 1 + oLen),
                Size = Extract(iLen, data, offset + 1 + oLen + sLen)
            };

            // The returned length is at most 1 + 8 + 8 + 8 = 25, so it fits in a byte; callers add
            // it to offset to reach the next record.
            return Tuple.Create(
                (byte)(1 + oLen + sLen + iLen),
                storage);
        }

        public static ulong GetFirstStart(DiskFile file, int offset)
        {
            var data = file.FileStoragesData;
            if (data == null || data.Length == 0)
            {
                return 0;
            }

            // For MP4 scan entries, the record at offset is skipped and the Start of the record
            // right after it is returned. For every other entry, the Start of the record at offset
            // is returned. Missing or empty data returns 0 before any byte is read.
            if (file.ScanType == FileScanType.FILE_INFO_MP4_SCAN)
            {
                var tag = data[offset];
                byte sLen, iLen, dLen;

                var oLen = GetLengthFromTag(tag, 0);
                sLen = GetLengthFromTag(tag, 1);
                iLen = GetLengthFromTag(tag, 2);

                offset += 1 + oLen + sLen + iLen;

                tag = data[offset];
                dLen = GetLengthFromTag(tag, 0);
                sLen = GetLengthFromTag(tag, 1);

                return Extract(sLen, data, offset + 1 + dLen);
            }
            else
            {
                var tag = data[offset];
                var oLen = GetLengthFromTag(tag, 0);
                var sLen = GetLengthFromTag(tag, 1);

                return Extract(sLen, data, offset + 1 + oLen);
            }
        }

        #region private method
        /// <summary>
        /// 压缩整数类型信息（便于节省字节空间）
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static Tuple<byte, byte, byte[]> GetCompressData(ulong value)
        {
            // Chooses the narrowest width that holds the value: 255 stays at 1 byte, 256 needs 2,
            // 65536 needs 4, and anything above uint.MaxValue needs 8.
            if (value > uint.MaxValue)
            {   //8字节
                return Tuple.Create((byte)3, (byte)8, BitConverter.GetBytes(value));
            }
            else if (value > ushort.MaxValue)
            {   //4字节
                return Tuple.Create((byte)2, (byte)4, BitConverter.GetBytes((uint)value));
            }
            else if (value > byte.MaxValue)
            {   //2字节
                return Tuple.Create((byte)1, (byte)2, BitConverter.GetBytes((ushort)value));
            }
            else
            {   //1字节
                return Tuple.Create((byte)0, (byte)1, new byte[] { (byte)value });
            }
        }

        /// <summary>
        /// 获取长度（字节计算）
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private static byte GetLengthFromTag(uint tag, int index)
        {
            // Bits 6 and 7 of the tag are ignored, and an index other than 0 to 2 leaves mask at
            // 0, which yields width 1.
            uint mask = 0;
            if (index == 0)
            {
                mask = tag & 0x03;
            }
            else if (index == 1)
            {
                mask = tag & 0x0c;
                mask = mask >> 2;
            }
            else if (index == 2)
            {
                mask = tag & 0x30;
                mask = mask >> 4;
            }

            if (mask == 3)
            { //8字节
                return 8;
            }
            else if (mask == 2)
            {//4字节
                return 4;
            }
            else if (mask == 1)
            {//2字节
                return 2;
            }
            else
            { //1字节
                return 1;
            }
        }

        /// <summary>
        /// 从字节中提取出整数
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        private static ulong Extract(int size, byte[] data, int offset)
        {
            ulong value = 0;

            if (size == 8)
            { //8字节
                value = BitConverter.ToUInt64(data, offset);
            }
            else if (size == 4)
            {//4字节
                value = BitConverter.ToUInt32(data, offset);
            }
            else if (size == 2)
            {//2字节
                value = BitConverter.ToUInt16(data, offset);
            }
            else if (size == 1)
            { //1字节
                value = data[offset];
            }
            else
            {
                // Reached only with a width other than 1, 2, 4 or 8, and GetLengthFromTag never
                // produces one.
                throw new Exception("Unexpected");
            }

            return value;
        }

        public static List<List<ulong>> ParseStoragesData(byte[] data)
        {
            // Null or empty input gives an empty list here, but ParseStoragesDataToList returns
            // null for the same input, so callers of the two must handle different empty results.
            if (data == null || data.Length == 0)
            {
                return new List<List<ulong>>();
            }

            List<List<ulong>> result = new List<List<ulong>>();
            int offset = 0;
            // The do-while always reads at least one record, which is why empty input is handled
            // before it. The data must hold whole records back to back, as Compress produces them.
            do
            {
                var storage = UnCompress(data, offset);
                offset += storage.Item1;

                result.Add(new List<ulong> { storage.Item2.Offset, storage.Item2.Start, storage.Item2.Size });
            }
            while (offset < data.Length);

            return result;
        }

        public static List<StorageInfo> ParseStoragesDataToList(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            List<StorageInfo> result = new List<StorageInfo>();
            int offset = 0;
            do
            {
                var storage = UnCompress(data, offset);
                offset += storage.Item1;

                result.Add(storage.Item2);
            }
            while (offset < data.Length);

            return result;
        }
        #endregion
    }
}
