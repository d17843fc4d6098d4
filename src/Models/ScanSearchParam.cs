/*
 * Carries the type, file-name, directory-name and size filters for a scan as a protobuf contract.
 * The lists start null, and both size bounds start at 0.
 */
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;


namespace DataRecoveryParser.Models
{
    /// <summary>
    /// protobuf-net writes nothing for an empty list, so an empty list read back stays null here.
    /// </summary>
    [ProtoContract]
    public class ScanSearchParam
    {
        /// <summary>
        /// 文件、目录类型过滤器
        /// </summary>
        [ProtoMember(1)]
        public List<string> FileTypes { get; set; } = null;

        /// <summary>
        /// 文件名过滤器
        /// </summary>
        [ProtoMember(2)]
        public List<string> FileNames { get; set; } = null;

        /// <summary>
        /// 目录名过滤器
        /// </summary>
        [ProtoMember(3)]
        public List<string> DirNames { get; set; } = null;


        /// <summary>
        /// 文件最小大小
        /// </summary>
        [ProtoMember(4, DataFormat = DataFormat.TwosComplement)]
        public ulong FileMinSize { get; set; } = 0UL;
        /// <summary>
        /// 文件最大大小
        /// </summary>
        [ProtoMember(5, DataFormat = DataFormat.TwosComplement)]
        public ulong FileMaxSize { get; set; } = 0UL;
    }
}
