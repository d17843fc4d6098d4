/*
 * Describes one physical disk as a protobuf-net record whose fields are keyed by their ProtoMember
 * tags. DiskType, DiskDeviceType and DiskPTType are not written themselves. The int properties
 * EnumDiskType, EnumDiskDeviceType and EnumDiskPTType carry them on the wire and convert in both
 * directions, so decoding a message sets the three enums through those setters. Children holds the
 * disk's partitions and has no protobuf tag, so it is never part of the message.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace DataRecoveryParser.Models
{
    [ProtoContract]
    public class Disk : SelectedBindBase
    {
        /// <summary>
        /// ProtoMember numbers are the wire field tags; renumbering one makes data written earlier
        /// decode into the wrong property.
        /// </summary>
        [DataMember(Name = "uuid")]
        [ProtoMember(1)]
        public string Uuid { get; set; }

        /// <summary>
        /// 驱动器设备ID
        /// </summary>
        [DataMember(Name = "device_id")]
        [ProtoMember(2)]
        public string DeviceId { get; set; }

        /// <summary>
        /// 索引
        /// </summary>
        [DataMember(Name = "index")]
        [ProtoMember(3, DataFormat = DataFormat.TwosComplement)]
        public int Index { get; set; }

        /// <summary>
        /// 容量大小
        /// </summary>
        [DataMember(Name = "total_size")]
        [ProtoMember(4, DataFormat = DataFormat.TwosComplement)]
        public ulong TotalSize { get; set; }

        /// <summary>
        /// 驱动器名称
        /// </summary>
        [DataMember(Name = "name")]
        [ProtoMember(5)]
        public string Name { get; set; }

        /// <summary>
        /// 是否外部设备
        /// </summary>
        [DataMember(Name = "is_external")]
        [ProtoMember(6)]
        public bool IsExternal { get; set; }

        /// <summary>
        /// Carries DiskType as an int: the getter narrows to sbyte and sign-extends, and the setter
        /// keeps only the low 8 bits, so a wire value of 255 becomes DiskType -1.
        /// </summary>
        [DataMember(Name = "disk_type")]
        [ProtoMember(7, DataFormat = DataFormat.TwosComplement)]
        public int EnumDiskType
        {
            get
            {
                return (sbyte)DiskType;
            }
            set
            {
                DiskType = (DiskType)(sbyte)value;
            }
        }

        /// <summary>
        /// Same kind of bridge for DiskDeviceType but through byte, so values stay within 0 to 255;
        /// a wire value of 257 becomes 1.
        /// </summary>
        [DataMember(Name = "device_type")]
        [ProtoMember(8, DataFormat = DataFormat.TwosComplement)]
        public int EnumDiskDeviceType
        {
            get
            {
                return (byte)DiskDeviceType;
            }
            set
            {
                DiskDeviceType = (DiskDeviceType)(byte)value;
            }
        }
        
        /// <summary>
        /// Byte bridge for DiskPTType, with the same 0 to 255 wrapping as EnumDiskDeviceType.
        /// </summary>
        [DataMember(Name = "dpt_type")]
        [ProtoMember(9, DataFormat = DataFormat.TwosComplement)]
        public int EnumDiskPTType
        {
            get
            {
                return (byte)DiskPTType;
            }
            set
            {
                DiskPTType = (DiskPTType)(byte)value;
            }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        [DataMember(Name = "serial_number")]
        [ProtoMember(10)]
        public string SerialNumber { get; set; }

        /// <summary>
        /// 是否动态磁盘
        /// </summary>
        [DataMember(Name = "is_dynamic")]
        [ProtoMember(11)]
        public bool IsDynamic { get; set; }


        /// <summary>
        /// 厂商名称
        /// </summary>
        [DataMember(Name = "vendor_name")]
        [ProtoMember(20)]
        public string VendorName { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        [DataMember(Name = "product_name")]
        [ProtoMember(21)]
        public string ProductName { get; set; }

        [IgnoreDataMember]
        public DiskType DiskType { get; set; }

        [IgnoreDataMember]
        public DiskDeviceType DiskDeviceType { get; set; }

        [IgnoreDataMember]
        public DiskPTType DiskPTType { get; set; }

        //子磁盘信息
        [IgnoreDataMember]
        public List<DiskPartition> Children { get; set; }
    }
}
