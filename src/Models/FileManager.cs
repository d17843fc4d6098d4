/*
 * Declares the enumerations used to label volumes, partitions, folders, filter choices, scan and
 * progress kinds, disk properties, data kinds and commands. Each enum is a set of named integer
 * codes with no behavior. Most list sequential values even where [Flags] is applied, so their
 * members stay distinct only when taken one at a time. The enums that have negative members use
 * the signed sbyte base.
 */
using System;
using System.Collections.Concurrent;

namespace DataRecoveryParser.Models
{
    [Flags]
    public enum VolumeType : int
    {
        /// <summary>
        /// Values run from 0 to 6 in steps of one, so OR-ing them mixes codes: SP_EXIST | SP_ESP
        /// gives 3, the value of SP_MSR.
        /// </summary>
        SP_UNKNOWN = 0,

        SP_EXIST = 1,

        SP_ESP = 2,

        SP_MSR = 3,

        SP_LOST = 4,

        SP_OEM = 5,

        SP_WRE = 6
    }

    public enum DiskPartitionType : byte
    {
        None,

        System,

        Local,

        External,

        LocalLost,

        LocalUnknow,

        ExternalLost,

        ExternalUnknow,

        Camera,

        Desktop,

        Document,

        ReycleBin,

        AllLocal,

        Disk,

        SDCard,
    }

    public enum FolderType : byte
    {
        AllType,

        BPhoto,

        CVideo,

        Document,

        DocumentEx,

        EAudio,

        FArchive,

        GMail,

        HWebFile,

        IOther,

        JNoExtension
    }

    /// <summary>
    /// These are plain ordinals where each value picks one choice, and the All member is 0, the
    /// default of the type; FileSizeType, DateTimeType and FileTagsType follow the same pattern.
    /// </summary>
    public enum FileStatusType : byte
    {
        AllStatus,

        LostFile,

        ExistFile
    }

    public enum FileSizeType : byte
    {
        AllSize,

        Size0_1M,

        Size1M_10M,

        Size10M_100M,

        Size100M_500M,

        Size500MMore
    }

    public enum DateTimeType : byte
    {
        AllDate,

        Today,

        Yesterday,

        Recent7Days,

        Recent30Days,

        Customized
    }

    public enum FileTagsType : byte
    {
        AllTag,

        LastEditor,

        Camera,

        Artists,

        NoneTag
    }

    [Flags]
    public enum TagsType : sbyte
    {
        None = 0,

        Artists = 1,

        Camera,

        /// <summary>
        /// Without explicit values Camera is 2 and LastEditor is 3, so LastEditor equals Artists |
        /// Camera.
        /// </summary>
        LastEditor,
    }

    [Flags]
    public enum FileDecode : byte
    {
        None,

        Normal,

        Fail,
    }

    [Flags]
    public enum FileScanType : sbyte
    {
        None = -1,

        FILE_INFO_RAW_SCAN = 0,

        FILE_INFO_FORMAT_SCAN = 1,

        FILE_INFO_FAST_SCAN = 2,

        FILE_INFO_THUMB_SCAN = 3,

        FILE_INFO_MP4_SCAN = 100,
    }

    [Flags]
    public enum FileSystemType : sbyte
    {
        FILESYSTEM_MICROSOFT = -3, // MSR

        FILESYSTEM_SYSTEM_HIDE = -2, // ESP

        FILESYSTEM_CORE_STORAGE = -1,

        FILESYSTEM_UNKNOWN = 0,

        FILESYSTEM_HFS = 1,

        FILESYSTEM_APFS = 2,

        FILESYSTEM_NTFS = 3,

        FILESYSTEM_FAT12 = 4,

        FILESYSTEM_FAT16 = 5,

        FILESYSTEM_FAT32 = 6,

        FILESYSTEM_EXFAT = 7,

        FILESYSTEM_EXT2 = 8,

        FILESYSTEM_EXT3 = 9,

        FILESYSTEM_EXT4 = 10,

        FILESYSTEM_REFS = 11,

        FILESYSTEM_BTRFS = 12,
    }

    [Flags]
    public enum BitLockerStatus : byte
    {
        DECRYPTION = (0 << 0),

        ENCRYPTION_UNLOCK = (1 << 0),

        ENCRYPTION_LOCK = (1 << 1),

        /// <summary>
        /// ELSE sets both bits, giving 3, so HasFlag(ENCRYPTION_UNLOCK) also matches it, while
        /// DECRYPTION is 0 and HasFlag with it is true for any value.
        /// </summary>
        ELSE = (1 << 0) | (1 << 1),
    }

    [Flags]
    public enum ProgressType : int
    {
        Started = 0,

        Progressing = 1,

        Completed = 2,
    }

    [Flags]
    public enum ProgressSubType : int
    {
        TYPE_UNKNOWN = 0,

        TYPE_RECOVER_FILE = 1,

        TYPE_FAST_SCAN = 2,

        TYPE_FORMAT_SCAN = 3,

        TYPE_SINGLE_FORMAT_SCAN = 4,

        TYPE_DEEP_SCAN = 5,

        TYPE_COMBINE_SCAN = 6
    }

    [Flags]
    public enum DiskMediaAttribute : sbyte
    {
        DMA_UNKNOWN = (-1),

        /// <summary>
        /// DMA_REMOVEABLE evaluates to 0, the default of the type, while DMA_UNKNOWN is -1.
        /// </summary>
        DMA_REMOVEABLE = (0 << 0),

        DMA_FIXED = (1 << 0),
    }

    [Flags]
    public enum DiskType : sbyte
    {
        UNKNOWN = (-1),

        HDD = 0,

        SSD = 1,

        SCM = 2,

        FLASH = 3,

        FILE = 4,
    }

    [Flags]
    public enum DiskDeviceType : byte
    {
        DEV_UNKNOWN = 0,

        DEV_DISK = 1,

        DEV_ANDROID = 2,

        DEV_IPHONE = 3,

        DEV_CAMERA = 4,
    }

    [Flags]
    public enum DiskPTType : byte
    {
        /// <summary>
        /// RAW is 0, with no bit set, while GPT and MBR each take their own bit.
        /// </summary>
        RAW = (0 << 0),

        GPT = (1 << 0),

        MBR = (1 << 1),
    }

    public enum DataType : byte
    {
        GENERAL_DATA = 0,

        ERROR_INFO = 1,

        COMMAND_INFO = 2,

        VOLUME_LIST = 3,

        FILE_LIST = 4
    }

    public enum NASCommandType : byte
    {
        /// <summary>
        /// Numbering starts at 1, so Connect is 1 and ResumeScan is 10, and 0 names no command.
        /// </summary>
        Connect = 1,

        Enum,

        StartScan,

        PauseScan,

        StopScan,

        Recovery,

        Preview,

        Close,

        StopRecovery,

        ResumeScan
    }
}
