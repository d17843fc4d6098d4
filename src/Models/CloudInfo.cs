/*
 * Protobuf contracts for a list of cloud entries, each carrying its type as a fixed-size 32-bit
 * integer.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace DataRecoveryParser.Models
{
    [ProtoContract]
    [ProtoInclude(10, typeof(CloudItem))]
    public class CloudInfo
    {
        [ProtoMember(1)]
        public List<CloudItem> CloudItems { get; set; }
    }

    [ProtoContract]
    public class CloudItem
    {
        [ProtoMember(1, DataFormat = DataFormat.FixedSize)]
        public int CloudType { get; set; }

    }
}
