/*
 * Describes one recovered file or directory as a protobuf contract. It covers size, source and
 * destination paths, creation and modification times, the list of storage locations, and device
 * and disk details such as offset, total, free and block size.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

namespace DataRecoveryParser.Models
{
    /// <summary>
    /// StorageInfo is registered as a derived type under field 18, which must not collide with
    /// member numbers used here; changing any field number stops older serialized data from reading
    /// back into that property.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(18, typeof(StorageInfo))]
    public class RecoveryFileInfo
    {
        /// <summary>
        /// 类型
        /// 0-文件，1-目录
        /// </summary>
        [ProtoMember(1, DataFormat = DataFormat.TwosComplement)]
        public int Type { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        [ProtoMember(2, DataFormat = DataFormat.TwosComplement)]
        public ulong Size { get; set; }
        /// <summary>
        /// 目标路径
        /// </summary>
        [ProtoMember(3)]
        public string Dest { get; set; }
        /// <summary>
        /// 源文件路径
        /// </summary>
        [ProtoMember(4)]
        public string SourcePath { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [ProtoMember(5, DataFormat = DataFormat.TwosComplement)]
        public long CreateTime { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        [ProtoMember(6, DataFormat = DataFormat.TwosComplement)]
        public long ModifyTime { get; set; }

        /// <summary>
        /// 存储的地址信息
        /// </summary>
        [ProtoMember(10)]
        public List<StorageInfo> Storage { get; set; }


        [ProtoMember(11)]
        public string DeviceId { get; set; }

        [ProtoMember(12)]
        public bool IsUsedDiskId { get; set; } = false;

        [ProtoMember(13)]
        public string Name { get; set; }


        /// <summary>
        /// TwosComplement writes these unsigned values as plain varints, so small offsets and sizes
        /// take few bytes.
        /// </summary>
        [ProtoMember(14, DataFormat = DataFormat.TwosComplement)]
        public ulong DiskOffset { get; set; }

        [ProtoMember(15, DataFormat = DataFormat.TwosComplement)]
        public ulong TotalSize { get; set; }

        [ProtoMember(16, DataFormat = DataFormat.TwosComplement)]
        public ulong FreeSize { get; set; }

        [ProtoMember(17, DataFormat = DataFormat.TwosComplement)]
        public ulong BlockSize { get; set; }
    }
}
