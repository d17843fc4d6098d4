using ProtoBuf;

namespace DataRecoveryParser.Models
{
    /// <summary>
    /// Progress updates info
    /// </summary>
    [ProtoContract]
    public class ProgressInfo
    {
        /// <summary>
        /// Progress type
        /// </summary>
        [ProtoMember(1)]
        public ProgressType Type { get; set; }
        /// <summary>
        /// Progress sub type
        /// </summary>
        [ProtoMember(2)]
        public ProgressSubType Sub_type { get; set; }
        /// <summary>
        /// Progress
        /// </summary>
        [ProtoMember(3, DataFormat = DataFormat.FixedSize)]
        public int Progress { get; set; }
        /// <summary>
        /// Progress total
        /// </summary>
        [ProtoMember(4, DataFormat = DataFormat.FixedSize)]
        public int Total { get; set; }
    }

    /// <summary>
    /// Small memory used for transfer file count and all file size
    /// </summary>
    [ProtoContract]
    public class SmallMemoryInfo
    {
        [ProtoMember(1, DataFormat = DataFormat.FixedSize)]
        public ulong FileCount { get; set; }
        [ProtoMember(2, DataFormat = DataFormat.FixedSize)]
        public ulong TotalFileSize { get; set; }
    }

    /// <summary>
    /// Scan function result
    /// </summary>
    [ProtoContract]
    public class ScanResult
    {
        [ProtoMember(1, DataFormat = DataFormat.FixedSize)]
        public int Code { get; set; }
    }
}
