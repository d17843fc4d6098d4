/*
 * Describes a database-file scan of one disk, identified by Uuid, as a protobuf contract, giving
 * the database kind code, the folder holding its files and the output folder.
 */
using ProtoBuf;
using ProtoBuf.Meta;


namespace DataRecoveryParser.Models
{
    /// <summary>
    /// ScanType defaults to 0, so a message without field 2 reads back as the first listed kind.
    /// </summary>
    [ProtoContract]
    public class SpecialScanParam
    {
        /// <summary>
        /// 磁盘的Uuid
        /// </summary>
        [ProtoMember(1)]
        public string Uuid { get; set; } = null;

        /// <summary>
        /// 类型：0-扫描该硬盘的mysql; 1-扫描该硬盘的mariadb，2-mssql
        /// </summary>
        [ProtoMember(2, DataFormat = DataFormat.TwosComplement)]
        public int ScanType { get; set; } = 0;


        /// <summary>
        /// 数据库文件目录
        /// </summary>
        [ProtoMember(3)]
        public string DBFolder { get; set; }

        /// <summary>
        /// 输出数据库目录
        /// </summary>
        [ProtoMember(4)]
        public string OutFolder { get; set; }
    }
}
