/*
 * Protobuf contracts for a NAS command message. It holds a command type, server connection
 * details, volume UUIDs, a filter value and a file record, each in its own field number.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace DataRecoveryParser.Models
{
    [ProtoContract]
    [ProtoInclude(7, typeof(NASServerInfo))]
    [ProtoInclude(8, typeof(RecoveryFileInfo))]
    public class NASCommand
    {
        [ProtoMember(1, DataFormat = DataFormat.FixedSize)]
        public int EnumType { get; set; }

        /// <summary>
        /// Type maps onto EnumType through a byte cast, so only the low 8 bits survive; an EnumType
        /// of 257 reads back as value 1.
        /// </summary>
        public NASCommandType Type
        {
            get
            {
                return (NASCommandType)((byte)EnumType);
            }
            set
            {
                EnumType = ((byte)value);
            }
        }

        [ProtoMember(2)]
        public NASServerInfo ServerInfo { get; set; }

        [ProtoMember(3)]
        public List<string> Uuids { get; set; }

        [ProtoMember(4, DataFormat = DataFormat.FixedSize)]
        public int FilterType { get; set; }

        [ProtoMember(5)]
        public RecoveryFileInfo FileInfo { get; set; }
    }


    [ProtoContract]
    public class NASServerInfo
    {
        [ProtoMember(1, DataFormat = DataFormat.FixedSize)]
        public int Port { get; set; }

        [ProtoMember(2)]
        public string Ip { get; set; }

        [ProtoMember(3)]
        public string UserName { get; set; }

        [ProtoMember(4)]
        public string Password { get; set; }

    }
}
