/*
 * Wraps a DiskFile list and its Uuid, together with a NASCommon block of status, error code and
 * progress, as one protobuf message.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace DataRecoveryParser.Models
{
    [ProtoContract]
    [ProtoInclude(4, typeof(NASCommon))]
    [ProtoInclude(5, typeof(DiskFile))]
    public class NASDiskDataWrapper
    {
        [ProtoMember(1)]
        public NASCommon Common { get; set; }
        [ProtoMember(2)]
        public string Uuid { get; set; }
        [ProtoMember(3)]
        public List<DiskFile> File_list { get; set; }
    }

    [ProtoContract]
    public class NASCommon
    {
        /// <summary>
        /// Written as plain varints, so a negative value takes ten bytes on the wire.
        /// </summary>
        [ProtoMember(1, DataFormat = DataFormat.TwosComplement)]
        public int Status { get; set; }

        [ProtoMember(2, DataFormat = DataFormat.TwosComplement)]
        public int Errcode { get; set; }

        [ProtoMember(3, DataFormat = DataFormat.TwosComplement)]
        public int Progress { get; set; }
    }
}
