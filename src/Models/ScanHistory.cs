using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DataRecoveryParser.Models
{
    /// <summary>
    /// 扫描历史记录结构体
    /// </summary>
    public class ScanHistory
    {
        /// <summary>
        /// 扫描分区类型
        /// </summary>
        public DiskPartitionType ScanPartitionType { get; set; }
        /// <summary>
        /// 文件数量
        /// </summary>
        public long FileCount { get; set; }
        /// <summary>
        /// 文件大小  字节
        /// </summary>
        public long FileSize { get; set; }
        /// <summary>
        /// 扫描时间
        /// </summary>
        public DateTime ScanTime { get; set; }
        /// <summary>
        /// 扫描文件夹Uri
        /// </summary>
        public string ScanFolderPath { get; set; }
        /// <summary>
        /// 保存文件夹Uri
        /// </summary>
        public string SaveFilePath { get; set; }
        /// <summary>
        /// 扫描结果码
        /// </summary>
        public int ScanResultCode { get; set; }
        /// <summary>
        /// 是否支持增量扫描
        /// </summary>
        public bool IsSupportMergeScan { get; set; }

        /// <summary>
        /// 是否增强视频扫描
        /// </summary>
        public bool IsEnhancedVideoScan { get; set; }

        public Dictionary<FolderType, byte> FileTypeFilter { get; set; }

        /// <summary>
        /// Nas 分区Uuid
        /// </summary>
        public string Uuid { get; set; }

        /// <summary>
        /// 扫描类型
        /// </summary>
        public int ScanType { get; set; }

        /// <summary>
        /// 卷系统类型
        /// </summary>
        public FileSystemType? SystemType { get; set; }

        public string VolumeName { get; set; }

        /// <summary>
        /// Serializers that honour IgnoreDataMember skip this property, so a reloaded record has no
        /// Partition and it must be linked again before use.
        /// </summary>
        [IgnoreDataMember]
        public DiskPartition Partition { get; set; }
    }
}
