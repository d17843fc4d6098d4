/*
 * Describes one partition or volume as a protobuf-net record, plus members marked IgnoreDataMember
 * that carry no protobuf tag and stay local. Enum-valued fields travel as int bridge properties
 * whose getters and setters convert to and from SystemType, BitLockerStatus, DiskType,
 * DiskDeviceType, VoumeType and MediaAttribute. Decoding a message therefore sets those enums
 * through the bridges. OnlyDeepScan and PartitionFileType are computed from SystemType on every
 * read, and Copy builds a separate instance field by field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ProtoBuf;

namespace DataRecoveryParser.Models
{
    [ProtoContract]
    public class DiskPartition : SelectedBindBase
    {
        /// <summary>
        /// Backing fields for the properties whose setters raise change notification only on an
        /// actual change of value.
        /// </summary>
        private ulong _totalSize;
        private ulong _freeSize;
        private bool _isLostPartition;
        private FileSystemType _systemType;
        private BitLockerStatus _bitLockerStatus;

        /// <summary>
        /// 驱动器标识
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
        /// 使用此设备ID符号链接
        /// </summary>
        [DataMember(Name = "is_used_disk_id")]
        [ProtoMember(3)]
        public bool IsUsedDiskId { get; set; }
       
        /// <summary>
        /// 是否可读
        /// </summary>
        [DataMember(Name = "can_read")]
        [ProtoMember(4)]
        public bool CanRead { get; set; }

        /// <summary>
        /// 文件系统类型
        /// </summary>
        [DataMember(Name = "filesystem_type")]
        [ProtoMember(5, DataFormat = DataFormat.TwosComplement)]
        public int EnumSystemType
        {
            // Narrows SystemType to sbyte and sign-extends on the way out, so the wire value stays
            // within -128 to 127.
            get
            {
                return (sbyte)SystemType;
            }
            // Keeps only the low 8 bits of the wire value, so 255 becomes -1; a number with no
            // enum name is stored as it is.
            set
            {
                SystemType = (FileSystemType)(sbyte)value;
            }
        }

        /// <summary>
        /// 驱动器名称
        /// </summary>
        [DataMember(Name = "name")]
        [ProtoMember(6)]
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 该驱动器位置标识
        /// </summary>
        [DataMember(Name = "index")]
        [ProtoMember(7, DataFormat = DataFormat.TwosComplement)]
        public int PartitionIndex { get; set; }

        /// <summary>
        /// 偏移量
        /// </summary>
        [DataMember(Name = "disk_offset")]
        [ProtoMember(8, DataFormat = DataFormat.TwosComplement)]
        public ulong DiskOffset { get; set; }

        /// <summary>
        /// 挂载点
        /// </summary>
        [DataMember(Name = "mount_point")]
        [ProtoMember(9)]
        public string MountPoint { get; set; }

        /// <summary>
        /// 容量大小
        /// </summary>
        [DataMember(Name = "total_size")]
        [ProtoMember(10, DataFormat = DataFormat.TwosComplement)]
        public ulong TotalSize
        {
            get { return _totalSize; }
            set
            {
                // No event is raised when the same size is written again; FreeSize,
                // IsLostPartition, SystemType and BitLockerStatus follow the same pattern.
                if (_totalSize != value)
                {
                    _totalSize = value;
                    RaisePropertyChanged("TotalSize");
                }
            }
        }

        /// <summary>
        /// 可用大小
        /// </summary>
        [DataMember(Name = "free_size")]
        [ProtoMember(11, DataFormat = DataFormat.TwosComplement)]
        public ulong FreeSize
        {
            get { return _freeSize; }
            set
            {
                if (_freeSize != value)
                {
                    _freeSize = value;
                    RaisePropertyChanged("FreeSize");
                }
            }
        }

        /// <summary>
        /// 扇区大小
        /// </summary>
        [DataMember(Name = "block_size")]
        [ProtoMember(12, DataFormat = DataFormat.TwosComplement)]
        public ulong BlockSize { get; set; }

        [DataMember(Name = "bitlocker_status")]
        [ProtoMember(13, DataFormat = DataFormat.TwosComplement)]
        public int EnumBitLockerStatus
        {
            // BitLockerStatus crosses the wire as a byte, so wire values wrap into 0 to 255; for
            // example, 256 reads back as 0.
            get
            {
                return (byte)BitLockerStatus;
            }
            set
            {
                BitLockerStatus = (BitLockerStatus)(byte)value;
            }
        }

        /// <summary>
        /// 是否是系统分区
        /// </summary>
        [DataMember(Name = "is_system_partition")]
        [ProtoMember(14)]
        public bool IsSystemPartition { get; set; }

        /// <summary>
        /// 是否是丢失分区
        /// </summary>
        [DataMember(Name = "is_lost_partition")]
        [ProtoMember(15)]
        public bool IsLostPartition
        {
            get { return _isLostPartition; }
            set
            {
                if (_isLostPartition != value)
                {
                    _isLostPartition = value;
                    RaisePropertyChanged("IsLostPartition");
                }
            }
        }

        /// <summary>
        /// 用虚拟内存
        /// </summary>
        [DataMember(Name = "is_set_vmemory")]
        [ProtoMember(16)]
        public bool IsSetVmemory { get; set; }

        /// <summary>
        /// 所属硬盘位置标识(仅作为显示使用）
        /// </summary>
        [DataMember(Name = "disk_index")]
        [ProtoMember(17, DataFormat = DataFormat.TwosComplement)]
        public int DiskIndex { get; set; }

        /// <summary>
        /// 所属硬盘是否外部设备
        /// </summary>
        [DataMember(Name = "is_external")]
        [ProtoMember(18)]
        public bool IsExternal { get; set; }

        /// <summary>
        /// Same sbyte bridge as Disk.EnumDiskType: a wire value of 255 becomes DiskType -1.
        /// </summary>
        [DataMember(Name = "disk_type")]
        [ProtoMember(19, DataFormat = DataFormat.TwosComplement)]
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

        [DataMember(Name = "device_type")]
        [ProtoMember(20, DataFormat = DataFormat.TwosComplement)]
        public int EnumDiskDeviceType
        {
            // DiskDeviceType keeps only the low byte of the wire value; for example, 300 becomes
            // 44.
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
        /// Unlike the other bridges, this one casts straight between int and VolumeType, so no
        /// value is narrowed.
        /// </summary>
        [DataMember(Name = "partition_type")]
        [ProtoMember(21, DataFormat = DataFormat.TwosComplement)]
        public int EnumVoumeType
        {
            get
            {
                return (int)VoumeType;
            }
            set
            {
                VoumeType = (VolumeType)value;
            }
        }

        /// <summary>
        /// MediaAttribute uses the sbyte bridge, so wire values above 127 come back negative; for
        /// example, 200 becomes -56.
        /// </summary>
        [DataMember(Name = "media_attr")]
        [ProtoMember(22, DataFormat = DataFormat.TwosComplement)]
        public int EnumMediaAttribute
        {
            get
            {
                return (sbyte)MediaAttribute;
            }
            set
            {
                MediaAttribute = (DiskMediaAttribute)(sbyte)value;
            }
        }

        /// <summary>
        /// Set directly or through EnumSystemType; both routes run the change check and raise
        /// notification for SystemType, but none is raised for the dependent OnlyDeepScan or
        /// PartitionFileType.
        /// </summary>
        [IgnoreDataMember]
        public FileSystemType SystemType
        {
            get { return _systemType; }
            set
            {
                if (_systemType != value)
                {
                    _systemType = value;
                    RaisePropertyChanged("SystemType");
                }
            }
        }

        [IgnoreDataMember]
        public BitLockerStatus BitLockerStatus
        {
            get { return _bitLockerStatus; }
            set
            {
                if (_bitLockerStatus != value)
                {
                    _bitLockerStatus = value;
                    RaisePropertyChanged("BitLockerStatus");
                }
            }
        }

        /// <summary>
        /// DiskType, DiskDeviceType and VoumeType are plain auto-properties, so setting them raises
        /// no change notification.
        /// </summary>
        [IgnoreDataMember]
        public DiskType DiskType { get; set; }

        [IgnoreDataMember]
        public DiskDeviceType DiskDeviceType { get; set; }

        [IgnoreDataMember]
        public VolumeType VoumeType { get; set; }

        [IgnoreDataMember]
        public byte LostIndex { get; set; }

        [IgnoreDataMember]
        public byte UnmountedIndex { get; set; }

        [IgnoreDataMember]
        public bool IsUnmountedPartition { get; set; }

        [IgnoreDataMember]
        public DiskPartitionType PartitionType { get; set; }

        [IgnoreDataMember]
        public DiskPartitionType ScanPartitionType { get; set; }
                
        [IgnoreDataMember]
        public DiskMediaAttribute MediaAttribute { get; set; }

        /// <summary>
        /// 扫描的文件夹名称，用在网络恢复时
        /// </summary>
        [IgnoreDataMember]
        public string ScanFolder { get; set; }

        /// <summary>
        /// 是否扫描记录
        /// </summary>
        [IgnoreDataMember]
        public bool IsScanHistory { get; set; }

        /// <summary>
        /// 只选择小文件模式
        /// </summary>
        [IgnoreDataMember]
        public bool EnableSmallMemory { get; set; }

        /// <summary>
        /// 提取项目临时路径
        /// </summary>
        [IgnoreDataMember]
        public string ScanThumbFolder { get; set; }

        /// <summary>
        /// Takes the text after the last underscore of the enum's name; for example,
        /// FILESYSTEM_NTFS gives NTFS. A name without underscores, or a number that has no enum
        /// name, is returned whole.
        /// </summary>
        [IgnoreDataMember]
        public string PartitionFileType
        {
            get
            {
                return SystemType.ToString().Split('_').LastOrDefault();
            }
        }

        /// <summary>
        /// 当无法识别类型时，只能执行深度扫描
        /// </summary>
        [IgnoreDataMember]
        public bool OnlyDeepScan
        {
            get
            {
                // True when SystemType is outside FAT16, FAT32, NTFS, EXFAT, EXT4 and HFS, which
                // includes FILESYSTEM_UNKNOWN whether or not the partition is lost. A lost
                // partition with NTFS gives false, and IsLostPartition alone never makes the
                // result true.
                return (IsLostPartition && SystemType == FileSystemType.FILESYSTEM_UNKNOWN) ||
                    (SystemType != FileSystemType.FILESYSTEM_FAT16 && SystemType != FileSystemType.FILESYSTEM_FAT32 &&
                    SystemType != FileSystemType.FILESYSTEM_NTFS && SystemType != FileSystemType.FILESYSTEM_EXFAT &&
                    SystemType != FileSystemType.FILESYSTEM_EXT4 && SystemType != FileSystemType.FILESYSTEM_HFS);
            }
        }

        [IgnoreDataMember]
        public List<ScanHistory> ScanHistorys { get; set; }

        /// <summary>
        /// 是否增强视频扫描（仅用mp4视频长度信息）
        /// </summary>
        [IgnoreDataMember]
        public bool IsEnhancedVideoScan { get; set; }

        /// <summary>
        /// Copies every property into a new instance in initializer order. SystemType,
        /// BitLockerStatus and MediaAttribute are first set through their narrowing bridges and
        /// then assigned directly, so the direct value wins. DiskType, DiskDeviceType and VoumeType
        /// are copied only through their bridges. ScanHistorys ends up as the same list object in
        /// both instances.
        /// </summary>
        public DiskPartition Copy()
        {
            return new DiskPartition
            {
                Uuid = this.Uuid,
                DeviceId = this.DeviceId,
                IsUsedDiskId = this.IsUsedDiskId,
                CanRead = this.CanRead,
                EnumSystemType = this.EnumSystemType,
                Name = this.Name,
                PartitionIndex = this.PartitionIndex,
                DiskOffset = this.DiskOffset,
                MountPoint = this.MountPoint,
                TotalSize = this.TotalSize,
                FreeSize = this.FreeSize,
                BlockSize = this.BlockSize,
                EnumBitLockerStatus = this.EnumBitLockerStatus,
                IsSystemPartition = this.IsSystemPartition,
                IsLostPartition = this.IsLostPartition,
                IsSetVmemory = this.IsSetVmemory,
                DiskIndex = this.DiskIndex,
                IsExternal = this.IsExternal,
                EnumDiskType = this.EnumDiskType,
                EnumDiskDeviceType = this.EnumDiskDeviceType,
                EnumVoumeType = this.EnumVoumeType,
                EnumMediaAttribute = this.EnumMediaAttribute,
                SystemType = this.SystemType,
                BitLockerStatus = this.BitLockerStatus,
                LostIndex = this.LostIndex,
                UnmountedIndex = this.UnmountedIndex,
                IsUnmountedPartition = this.IsUnmountedPartition,
                PartitionType = this.PartitionType,
                ScanPartitionType = this.ScanPartitionType,
                MediaAttribute = this.MediaAttribute,
                ScanFolder = this.ScanFolder,
                IsScanHistory = this.IsScanHistory,
                EnableSmallMemory = this.EnableSmallMemory,
                ScanThumbFolder = this.ScanThumbFolder,
                ScanHistorys = this.ScanHistorys,
                IsEnhancedVideoScan = this.IsEnhancedVideoScan
            };
        }
    }
}
