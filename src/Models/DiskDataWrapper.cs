/*
 * Groups a list of DiskFile records under one Uuid as a protobuf message with tags 6 and 7.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace DataRecoveryParser.Models
{
    [ProtoContract]
    [ProtoInclude(8, typeof(DiskFile))]
    public class DiskDataWrapper
    {
        [ProtoMember(6)]
        public string Uuid { get; set; }
        [ProtoMember(7)]
        public List<DiskFile> File_list { get; set; }
    }
}
