/*
 * Bundles the criteria for filtering recovered files by status, type, size, modification time,
 * tags and custom type or tag maps. Each enum criterion defaults to All, and the dates and
 * dictionaries default to null, meaning no restriction. HasFilter reports whether any criterion
 * differs from these defaults.
 */
using System;
using System.Collections.Generic;

namespace DataRecoveryParser.Models.Filter
{
    public class FilterCondition
    {
        /// <summary>
        /// 文件过滤条件，文件状态，已删除文件，已丢失文件
        /// </summary>
        public FilterFileStatusType FileStatusType { get; set; } = FilterFileStatusType.All;

        /// <summary>
        /// 文件过滤条件--文件类型过滤
        /// </summary>
        public FilterFileType FileType { get; set; } = FilterFileType.All;

        /// <summary>
        /// 文件过滤条件--文件大小过滤
        /// </summary>
        public FilterFileSizeType FileSizeType { get; set; } = FilterFileSizeType.All;

        /// <summary>
        /// 文件过滤条件
        /// </summary>
        public FilterModifyTimeType ModifyTimeType { get; set; } = FilterModifyTimeType.All;
        /// <summary>
        /// 修改开始时间
        /// </summary>
        public DateTime? ModifyStartTime { get; set; }
        /// <summary>
        /// 修改结束时间
        /// </summary>
        public DateTime? ModifyEndTime { get; set; }

        public FilterTagsType TagsType { get; set; } = FilterTagsType.All;

        /// <summary>
        /// 自定义
        /// </summary>
        public Dictionary<FolderType, Dictionary<string, string>> FileTypeDic { get; set; } = null;

        /// <summary>
        /// 自定义
        /// </summary>
        public Dictionary<TagsType, Dictionary<string, string>> TagDic { get; set; } = null;

        /// <summary>
        /// Returns true once any single criterion is set; for example, setting only ModifyEndTime
        /// gives true. An empty dictionary also counts, because only null is tested.
        /// </summary>
        public bool HasFilter()
        {
            return FileStatusType != FilterFileStatusType.All || FileType != FilterFileType.All || FileSizeType != FilterFileSizeType.All
                || ModifyTimeType != FilterModifyTimeType.All || ModifyStartTime.HasValue || ModifyEndTime.HasValue || TagsType != FilterTagsType.All
                || FileTypeDic != null || TagDic != null;
        }

    }
}
