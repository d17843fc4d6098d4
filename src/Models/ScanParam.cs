/*
 * Describes a scan request as a protobuf contract. It identifies which disk and partition to scan,
 * the scan depth and source, the file types and optional single folder to scan, and the raw output
 * folder. It also holds optional nested disk, partition and search-filter objects.
 */
using ProtoBuf;
using ProtoBuf.Meta;

namespace DataRecoveryParser.Models
{
    /// <summary>
    /// Disk, DiskPartition and ScanSearchParam are registered as derived types under 12–14, which
    /// must stay distinct from member numbers 1–11.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(12, typeof(Disk))]
    [ProtoInclude(13, typeof(DiskPartition))]
    [ProtoInclude(14, typeof(ScanSearchParam))]
    public class ScanParam
    {
        /// <summary>
        /// 磁盘索引,从0开始
        /// </summary>
        [ProtoMember(1, DataFormat = DataFormat.TwosComplement)]
        public int DiskIndex { get; set; }

        /// <summary>
        /// 分区下标,从0开始
        /// </summary>
        [ProtoMember(2, DataFormat = DataFormat.TwosComplement)]
        public int PartitionIndex { get; set; }

        /// <summary>
        /// 类型：0-快速扫描；1-全盘扫描
        /// </summary>
        [ProtoMember(3, DataFormat = DataFormat.TwosComplement)]
        public int ScanType { get; set; } = 0;

        /// <summary>
        /// 类型：0-扫描本地磁盘；1-扫描db文件
        /// </summary>
        [ProtoMember(4, DataFormat = DataFormat.TwosComplement)]
        public int ScanDataType { get; set; } = 0;


        [ProtoMember(5)]
        public string Password { get; set; }

        /// <summary>
        /// 原始文件输出目录
        /// </summary>
        [ProtoMember(6)]
        public string RawFolder { get; set; }

        /// <summary>
        /// 扫描的文件类型， 1-文件；2-目录；文档视频图片等
        /// </summary>
        [ProtoMember(7, DataFormat = DataFormat.TwosComplement)]
        public uint ScanFileTypes { get; set; }
        /// <summary>
        /// 扫描目录， 当有设置值时，只扫描这一个目录
        /// </summary>
        [ProtoMember(8)]
        public string ScanFolder { get; set; }

        /// <summary>
        /// The nested objects are null unless set, and protobuf-net leaves null members out of the
        /// serialized output.
        /// </summary>
        [ProtoMember(9)]
        public Disk DiskInfo { get; set; }
        [ProtoMember(10)]
        public DiskPartition PartitionInfo { get; set; }

        [ProtoMember(11)]
        public ScanSearchParam ScanSearch { get; set; }
    }
}
