/*
 * Protobuf contracts for the NAS volume list that ParseNASVoume decodes. Each volume gives its
 * index, file system, paths, UUID and sizes.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace DataRecoveryParser.Models
{
    [ProtoContract]
    [ProtoInclude(3, typeof(NASCommon))]
    [ProtoInclude(4, typeof(NASVoume))]
    public class NASVoumeWrapper
    {

        [ProtoMember(1)]
        public NASCommon Common { get; set; }
        [ProtoMember(2)]
        public List<NASVoume> Volumes { get; set; }
    }

    [ProtoContract]
    public class NASVoume : SelectedBindBase
    {
        [ProtoMember(1, DataFormat = DataFormat.FixedSize)]
        public int VolumeIndex { get; set; }

        /// <summary>
        /// Carries SystemType on the wire through an sbyte cast, so negative enum values round-trip
        /// and only the low 8 bits of a received value are kept.
        /// </summary>
        [ProtoMember(2, DataFormat = DataFormat.FixedSize)]
        public int EnumSystemType { get { return (sbyte)SystemType; } set { SystemType = (FileSystemType)(sbyte)value; } }

        public FileSystemType SystemType { get; set; }

        [ProtoMember(3)]
        public string CacheDevPath { get; set; }

        [ProtoMember(4)]
        public string MountPath { get; set; }

        [ProtoMember(5)]
        public string Uuid { get; set; }

        [ProtoMember(6, DataFormat = DataFormat.FixedSize)]
        public ulong TotalSize { get; set; }

        [ProtoMember(7, DataFormat = DataFormat.FixedSize)]
        public ulong FreeSize { get; set; }

        /// <summary>
        /// Built from VolumeIndex, so index 2 gives "2:"; it is not serialized.
        /// </summary>
        public string MountPoint
        {
            get
            {
                return $"{VolumeIndex}:";
            }
        }
    }
}
