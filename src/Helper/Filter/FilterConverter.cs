/*
 * Builds the filter lists that carry a file count for each category, and derives the filter key of
 * each DiskFile from its status, type, size, modification age and tag. Each Get...Filter method
 * walks a range of an enum and maps each entry to a flag through the lookup dictionaries. It then
 * asks FilterHelper for the file ids that match that flag, with every other category set to All,
 * and stores how many there are. Counts come from DataParseHelper.FilterKeyFileDic. After
 * UpdateSearchFileIds, they come instead from a dictionary built from the search ids only, which
 * is built lazily and cached until the ids change or are reset. GetFilterKey ORs the five category
 * flags into one int.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using DataRecoveryParser.Models;
using DataRecoveryParser.Models.Filter;

namespace DataRecoveryParser.Helper.Filter
{
    public static class FilterConverter
    {
        #region Parse

        /// <summary>
        /// Any exception inside the body makes this return null instead of a list, so callers must
        /// handle null. The loop starts at AllStatus, so list[0] is always the AllStatus entry
        /// whose total is filled in at the end.
        /// </summary>
        public static List<FileStatusFilter> GetFileStatusFilter()
        {
            try
            {
                var list = new List<FileStatusFilter>();
                for (var type = FileStatusType.AllStatus; type <= FileStatusType.ExistFile; type++)
                {
                    var filter = new FileStatusFilter() { Name = type };
                    list.Add(filter);
                    if (filter.Name != FileStatusType.AllStatus)
                    {
                        // Only the status category is narrowed and the other four are All, so each
                        // count is every file with that status whatever its type, size, date or
                        // tag.
                        var filterKeys = FilterHelper.GetFilterKeys(filter.Name.GetFilterFileStatus(), FilterFileType.All, FilterFileSizeType.All, FilterModifyTimeType.All, FilterTagsType.All);
                        // While a search is active, counts are taken from the search-only
                        // dictionary, so the numbers reflect the search results rather than the
                        // whole scan.
                        var fileIds = _searchFileIds != null
                            ? FilterHelper.GetValues(GetSearchFilterKeyFileDic(), filterKeys)
                            : FilterHelper.GetValues(DataParseHelper.FilterKeyFileDic, filterKeys);
                        filter.Count = fileIds.Count;
                    }
                }
                // The total is the sum of the status entries. For example, 40 existing plus 10
                // lost gives AllStatus 50.
                list[0].Count = list.Where(p => p.Name != FileStatusType.AllStatus).Sum(p => p.Count);
                return list;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Each file type gets a count and, except for the no-extension bucket, a child list of the
        /// extensions it contains. The total sums the type counts.
        /// </summary>
        public static List<FileTypeFilter> GetFileTypeFilter()
        {
            var list = new List<FileTypeFilter>();
            for (var type = FolderType.AllType; type <= FolderType.JNoExtension; type++)
            {
                var filter = new FileTypeFilter() { Name = type };
                list.Add(filter);
                if (filter.Name != FolderType.AllType)
                {
                    var filterKeys = FilterHelper.GetFilterKeys(FilterFileStatusType.All, filter.Name.GetFilterFileType(), FilterFileSizeType.All, FilterModifyTimeType.All, FilterTagsType.All);
                    var fileIds = _searchFileIds != null
                        ? FilterHelper.GetValues(GetSearchFilterKeyFileDic(), filterKeys)
                        : FilterHelper.GetValues(DataParseHelper.FilterKeyFileDic, filterKeys);
                    filter.Count = fileIds.Count;
                    if (filter.Name != FolderType.JNoExtension)
                    {
                        // The matched ids are looked up in DataParseHelper.FileDic, grouped by
                        // Extension and sorted by it. For example, three .jpg files and one .png
                        // file give children .jpg:3 and .png:1.
                        filter.Children = fileIds.Select(p => DataParseHelper.FileDic[p]).GroupBy(p => p.Extension).OrderBy(p => p.Key).Select(p => new NameFilter() { Name = p.Key, Count = p.Count() }).ToList();
                        // HasItems is set from the child list, so a type with no matching files is
                        // shown with no children.
                        filter.HasItems = filter.Children != null && filter.Children.Count > 0;
                    }
                }
            }
            // The total is the sum of the type counts, which leaves the AllType entry out.
            list[0].Count = list.Where(p => p.Name != FolderType.AllType).Sum(p => p.Count);
            return list;
        }

        /// <summary>
        /// Each size bucket gets a count, and the AllSize entry receives their sum.
        /// </summary>
        public static List<FileSizeFilter> GetFileSizeFilter()
        {
            var list = new List<FileSizeFilter>();
            for (var type = FileSizeType.AllSize; type <= FileSizeType.Size500MMore; type++)
            {
                var filter = new FileSizeFilter() { Name = type };
                list.Add(filter);
                if (filter.Name != FileSizeType.AllSize)
                {
                    var filterKeys = FilterHelper.GetFilterKeys(FilterFileStatusType.All, FilterFileType.All, filter.Name.GetFilterFileSize(), FilterModifyTimeType.All, FilterTagsType.All);
                    var fileIds = _searchFileIds != null
                        ? FilterHelper.GetValues(GetSearchFilterKeyFileDic(), filterKeys)
                        : FilterHelper.GetValues(DataParseHelper.FilterKeyFileDic, filterKeys);
                    filter.Count = fileIds.Count;
                }
            }
            list[0].Count = list.Where(p => p.Name != FileSizeType.AllSize).Sum(p => p.Count);
            return list;
        }

        public static List<DateTimeFilter> GetDateTimeFilter()
        {
            var list = new List<DateTimeFilter>();
            for (var type = DateTimeType.AllDate; type <= DateTimeType.Customized; type++)
            {
                var filter = new DateTimeFilter() { Name = type };
                list.Add(filter);
                // AllDate and Customized get no count here. Customized has no fixed range, since
                // GetFilterModifyTime maps it to None.
                if (filter.Name != DateTimeType.AllDate && filter.Name != DateTimeType.Customized)
                {
                    var filterKeys = FilterHelper.GetFilterKeys(FilterFileStatusType.All, FilterFileType.All, FilterFileSizeType.All, filter.Name.GetFilterModifyTime(), FilterTagsType.All);
                    var fileIds = _searchFileIds != null
                        ? FilterHelper.GetValues(GetSearchFilterKeyFileDic(), filterKeys)
                        : FilterHelper.GetValues(DataParseHelper.FilterKeyFileDic, filterKeys);
                    filter.Count = fileIds.Count;
                }
            }
            // The total is taken from the search id count or the scan total rather than summed. A
            // sum would count a file more than once, because ranges such as Recent7Days cover the
            // same files as Today and Yesterday.
            list[0].Count = _searchFileIds != null ? _searchFileIds.Count : (int)DataParseHelper.ScanTotalFileCount;
            return list;
        }

        public static List<FileTagsFilter> GetFileTagsFilter()
        {
            var list = new List<FileTagsFilter>();
            // AllTag is added before the loop and NoneTag after it. This keeps AllTag at index 0
            // and NoneTag last, whatever their position in the enum.
            list.Add(new FileTagsFilter() { Name = FileTagsType.AllTag });
            for (var type = FileTagsType.LastEditor; type <= FileTagsType.Artists; type++)
            {
                var filter = new FileTagsFilter { Name = type };
                list.Add(filter);
                // This check skips AllTag and NoneTag if they fall inside the LastEditor..Artists
                // range.
                if (filter.Name != FileTagsType.AllTag && filter.Name != FileTagsType.NoneTag)
                {
                    var filterKeys = FilterHelper.GetFilterKeys(FilterFileStatusType.All, FilterFileType.All, FilterFileSizeType.All, FilterModifyTimeType.All, filter.Name.GetFilterTagsType());
                    var fileIds = _searchFileIds != null
                        ? FilterHelper.GetValues(GetSearchFilterKeyFileDic(), filterKeys)
                        : FilterHelper.GetValues(DataParseHelper.FilterKeyFileDic, filterKeys);
                    filter.Count = fileIds.Count;
                    // The children are the distinct TagName values of the matched files, each with
                    // its file count, sorted by name.
                    filter.Children = fileIds.Select(p => DataParseHelper.FileDic[p]).GroupBy(p => p.TagName).OrderBy(p => p.Key).Select(p => new NameFilter() { Name = p.Key, Count = p.Count() }).ToList();
                    filter.HasItems = filter.Children != null && filter.Children.Count > 0;
                }
            }
            list.Add(new FileTagsFilter() { Name = FileTagsType.NoneTag });
            list[0].Count = _searchFileIds != null ? _searchFileIds.Count : (int)DataParseHelper.ScanTotalFileCount;
            // The NoneTag count is the total minus the tagged counts. For example, a total of 100
            // with LastEditor 20, Camera 15 and Artists 5 gives NoneTag 60.
            list[list.Count - 1].Count = list[0].Count - list.Where(p => p.Name != FileTagsType.AllTag && p.Name != FileTagsType.NoneTag).Sum(p => p.Count);
            return list;
        }

        /// <summary>
        /// This is the cached filter-key-to-ids map for the current search. Null means it has not
        /// been built since the search ids last changed.
        /// </summary>
        private static SafeDictionary<int, ConcurrentBag<int>> _searchFilterKeyDic { get; set; } = null;

        /// <summary>
        /// This requires _searchFileIds to be non-null, since it reads the ids directly. The
        /// Get...Filter methods call it only in that case. Each id is resolved through
        /// DataParseHelper.FileDic and grouped by the file's FilterKey.
        /// </summary>
        public static SafeDictionary<int, ConcurrentBag<int>> GetSearchFilterKeyFileDic()
        {
            if (_searchFilterKeyDic != null)
                return _searchFilterKeyDic;
            var searchFilterKeyDic = new SafeDictionary<int, ConcurrentBag<int>>();
            var files = _searchFileIds.Select(p => DataParseHelper.FileDic[p]);
            var filterKeyGroups = files.GroupBy(p => p.FilterKey);
            foreach (var item in filterKeyGroups)
            {
                var ids = item.Select(o => o.Id);
                ConcurrentBag<int> data;
                if (searchFilterKeyDic.TryGetValue(item.Key, out data))
                {
                    foreach (var id in ids)
                    {
                        data.Add(id);
                    }
                }
                else
                {
                    searchFilterKeyDic.TryAdd(item.Key, new ConcurrentBag<int>(ids));
                }
            }
            // published only when whole, so a count running at the same time never reads it half filled
            _searchFilterKeyDic = searchFilterKeyDic;
            return searchFilterKeyDic;
        }

        /// <summary>
        /// The ids of the active search, held by reference. Null means no search is active, and
        /// counts use the full scan.
        /// </summary>
        private static List<int> _searchFileIds { get; set; } = null;

        /// <summary>
        /// Clearing the cache makes the next count rebuild the key map from the new ids instead of
        /// reusing the map of the previous search.
        /// </summary>
        public static void UpdateSearchFileIds(List<int> ids)
        {
            _searchFileIds = ids;
            _searchFilterKeyDic = null;
        }

        /// <summary>
        /// Both fields are cleared, so later counts fall back to the full-scan dictionary.
        /// </summary>
        public static void ResetSearchFileIds()
        {
            _searchFileIds = null;
            _searchFilterKeyDic = null;
        }
        #endregion

        #region Parse FilterKey
        /// <summary>
        /// The size is compared in ulong, so thresholds such as 500 * MB are computed without int
        /// overflow.
        /// </summary>
        private static readonly ulong MB = 1024 * 1024;
        /// <summary>
        /// A null file yields 0, meaning no category flag is set. Otherwise the five category flags
        /// are combined with bitwise OR into a single key.
        /// </summary>
        public static int GetFilterKey(this DiskFile diskFile)
        {
            if (diskFile == null)
                return 0;
            var filterFileStatusType = GetFilterFileStatus(diskFile);
            var filterFileType = GetFilterFileType(diskFile);
            var filterSizeType = GetFilterFileSize(diskFile);
            var filterModifyTimeType = GetFilterModifiedTime(diskFile);
            var filterTagsType = GetFilterTagsType(diskFile);
            return ((int)filterFileStatusType) |
                ((int)filterFileType) |
                ((int)filterSizeType) |
                ((int)filterModifyTimeType) |
                ((int)filterTagsType);
        }

        /// <summary>
        /// A missing file maps to End, the same flag that LostFile maps to in _dictFileStatusType,
        /// so lost files land in the LostFile count.
        /// </summary>
        public static FilterFileStatusType GetFilterFileStatus(this DiskFile diskFile)
        {
            if (diskFile == null || !diskFile.IsExist)
                return FilterFileStatusType.End;
            return FilterFileStatusType.ExistingFiles;
        }

        public static FilterFileType GetFilterFileType(this DiskFile diskFile)
        {
            if (diskFile == null)
                return FilterFileType.Others;
            return diskFile.FolderType.GetFilterFileType();
        }

        /// <summary>
        /// Each lower bound is inclusive, and a missing size counts as 0. For example, 1,048,576
        /// bytes is Size1M_10M, while 1,048,575 bytes is Size0_1M.
        /// </summary>
        public static FilterFileSizeType GetFilterFileSize(this DiskFile diskFile)
        {
            if (diskFile == null)
                return FilterFileSizeType.Size0_1M;
            var size = diskFile.Size ?? 0;
            if (size >= 500 * MB)
                return FilterFileSizeType.Size500MMore;
            if (size >= 100 * MB)
                return FilterFileSizeType.Size100M_500M;
            if (size >= 10 * MB)
                return FilterFileSizeType.Size10M_100M;
            if (size >= MB)
                return FilterFileSizeType.Size1M_10M;
            return FilterFileSizeType.Size0_1M;
        }

        /// <summary>
        /// The file's modification time from DataParseHelper.GetModifyDaysBeforeScan is compared
        /// against local midnight today. The cutoffs are at most 1 day for Yesterday, under 6 days
        /// for Day1_7, 6 to under 29 days for Day7_30, and 29 days or more for Day30More. For
        /// example, yesterday at 15:00 is 0.375 days before midnight, so it is Yesterday. Three
        /// days and two hours before is 3.08 days, so it is Day1_7. A missing time gives DayNull.
        /// </summary>
        public static FilterModifyTimeType GetFilterModifiedTime(this DiskFile diskFile)
        {
            if (diskFile == null || diskFile.Modify_time == null)
                return FilterModifyTimeType.DayNull;
            var time = DataParseHelper.GetModifyDaysBeforeScan(diskFile);
            if (time == null)
                return FilterModifyTimeType.DayNull;
            var today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            // Any time at or after today's midnight counts as Today, including times later than
            // now.
            if (time.GetValueOrDefault() >= today)
                return FilterModifyTimeType.Today;
            var diff = today - time.GetValueOrDefault();
            if (diff.TotalDays <= 1)
                return FilterModifyTimeType.Yesterday;
            if (diff.TotalDays >= 29)
                return FilterModifyTimeType.Day30More;
            if (diff.TotalDays >= 6)
                return FilterModifyTimeType.Day7_30;
            return FilterModifyTimeType.Day1_7;
        }

        /// <summary>
        /// A file counts as tagged only if it has both a tag type and a non-blank tag name.
        /// Otherwise it falls into NoneTag, which the NoneTag entry of GetFileTagsFilter counts by
        /// subtraction.
        /// </summary>
        public static FilterTagsType GetFilterTagsType(this DiskFile diskFile)
        {
            if (diskFile == null || diskFile.TagType == TagsType.None || string.IsNullOrWhiteSpace(diskFile.TagName))
                return FilterTagsType.NoneTag;
            return diskFile.TagType.GetFilterTagsType();
        }
        #endregion

        #region Dictionary
        /// <summary>
        /// These None values are the starting point of the list combiners below, which OR each
        /// item's flag into them.
        /// </summary>
        private static readonly FilterFileType _defFileFormatType = FilterFileType.None;
        private static readonly FilterFileStatusType _defFileStatusType = FilterFileStatusType.None;
        private static readonly FilterFileSizeType _defFileSizeType = FilterFileSizeType.None;
        private static readonly FilterModifyTimeType _defModifyTimeType = FilterModifyTimeType.None;
        private static readonly FilterTagsType _defFilterTagsType = FilterTagsType.None;

        /// <summary>
        /// This maps the UI folder categories to file-type flags, with AllType mapped to the All
        /// flag used for unfiltered lookups.
        /// </summary>
        private static readonly Dictionary<FolderType, FilterFileType> _dictFileFormatType = new Dictionary<FolderType, FilterFileType>
        {
            {FolderType.AllType, FilterFileType.All},
            {FolderType.BPhoto, FilterFileType.Photo},
            {FolderType.Document, FilterFileType.Document},
            {FolderType.DocumentEx, FilterFileType.DocumentEx },
            {FolderType.CVideo, FilterFileType.Video},
            {FolderType.EAudio, FilterFileType.Audio},
            {FolderType.FArchive, FilterFileType.Archive},
            {FolderType.GMail, FilterFileType.Email},
            {FolderType.HWebFile, FilterFileType.WebFile},
            {FolderType.IOther, FilterFileType.Others},
            {FolderType.JNoExtension, FilterFileType.NoExt},
        };

        /// <summary>
        /// LostFile maps to End, matching what GetFilterFileStatus gives a file that does not
        /// exist.
        /// </summary>
        private static readonly Dictionary<FileStatusType, FilterFileStatusType> _dictFileStatusType = new Dictionary<FileStatusType, FilterFileStatusType>
        {
            {FileStatusType.AllStatus, FilterFileStatusType.All},
            {FileStatusType.ExistFile, FilterFileStatusType.ExistingFiles},
            {FileStatusType.LostFile, FilterFileStatusType.End}
        };

        private static readonly Dictionary<FileSizeType, FilterFileSizeType> _dictFileSizeType = new Dictionary<FileSizeType, FilterFileSizeType>
        {
            {FileSizeType.AllSize, FilterFileSizeType.All},
            {FileSizeType.Size0_1M, FilterFileSizeType.Size0_1M},
            {FileSizeType.Size1M_10M, FilterFileSizeType.Size1M_10M},
            {FileSizeType.Size10M_100M, FilterFileSizeType.Size10M_100M},
            {FileSizeType.Size100M_500M, FilterFileSizeType.Size100M_500M},
            {FileSizeType.Size500MMore, FilterFileSizeType.Size500MMore},
        };

        private static readonly Dictionary<FileTagsType, FilterTagsType> _dictTagsType = new Dictionary<FileTagsType, FilterTagsType>
        {
            {FileTagsType.AllTag, FilterTagsType.All},
            {FileTagsType.LastEditor, FilterTagsType.LastEditor},
            {FileTagsType.Camera, FilterTagsType.Camera},
            {FileTagsType.Artists, FilterTagsType.Artists},
            {FileTagsType.NoneTag, FilterTagsType.NoneTag}
        };
        /// <summary>
        /// This maps the tag kind stored on a file, rather than the UI tag entry, to its filter
        /// flag.
        /// </summary>
        private static readonly Dictionary<TagsType, FilterTagsType> _dictTagsTypeEx = new Dictionary<TagsType, FilterTagsType>
        {
            {TagsType.None, FilterTagsType.NoneTag},
            {TagsType.Artists, FilterTagsType.Artists},
            {TagsType.Camera, FilterTagsType.Camera},
            {TagsType.LastEditor, FilterTagsType.LastEditor},
        };
        #endregion

        /// <summary>
        /// Any folder type missing from the map falls back to NoExt.
        /// </summary>
        public static FilterFileType GetFilterFileType(this FolderType folderType)
        {
            if (_dictFileFormatType.ContainsKey(folderType))
                return _dictFileFormatType[folderType];
            return FilterFileType.NoExt;
        }

        /// <summary>
        /// Any status missing from the map falls back to End, the lost-file flag.
        /// </summary>
        public static FilterFileStatusType GetFilterFileStatus(this FileStatusType fileStatus)
        {
            if (_dictFileStatusType.ContainsKey(fileStatus))
                return _dictFileStatusType[fileStatus];
            return FilterFileStatusType.End;
        }

        /// <summary>
        /// Any size missing from the map falls back to the smallest bucket.
        /// </summary>
        public static FilterFileSizeType GetFilterFileSize(this FileSizeType fileSize)
        {
            if (_dictFileSizeType.ContainsKey(fileSize))
                return _dictFileSizeType[fileSize];
            return FilterFileSizeType.Size0_1M;
        }

        public static FilterTagsType GetFilterTagsType(this FileTagsType type)
        {
            if (_dictTagsType.ContainsKey(type))
                return _dictTagsType[type];
            return FilterTagsType.NoneTag;
        }

        public static FilterTagsType GetFilterTagsType(this TagsType type)
        {
            if (_dictTagsTypeEx.ContainsKey(type))
                return _dictTagsTypeEx[type];
            return FilterTagsType.NoneTag;
        }

        /// <summary>
        /// Only the three real tag kinds map across. AllTag, NoneTag and any other value give
        /// TagsType.None.
        /// </summary>
        public static TagsType GetTagsType(this FileTagsType type)
        {
            var tagType = TagsType.None;
            switch (type)
            {
                case FileTagsType.LastEditor:
                    tagType = TagsType.LastEditor;
                    break;
                case FileTagsType.Camera:
                    tagType = TagsType.Camera;
                    break;
                case FileTagsType.Artists:
                    tagType = TagsType.Artists;
                    break;
            }
            return tagType;
        }

        /// <summary>
        /// Recent7Days and Recent30Days are unions of the day buckets that GetFilterModifiedTime
        /// assigns, so one lookup matches several buckets. Customized and any unlisted value give
        /// None.
        /// </summary>
        public static FilterModifyTimeType GetFilterModifyTime(this DateTimeType modifyTime)
        {
            var timeType = _defModifyTimeType;
            switch (modifyTime)
            {
                case DateTimeType.AllDate:
                    timeType = FilterModifyTimeType.All;
                    break;
                case DateTimeType.Today:
                    timeType = FilterModifyTimeType.Today;
                    break;
                case DateTimeType.Yesterday:
                    timeType = FilterModifyTimeType.Yesterday;
                    break;
                case DateTimeType.Recent7Days:
                    timeType = FilterModifyTimeType.Today | FilterModifyTimeType.Yesterday | FilterModifyTimeType.Day1_7;
                    break;
                case DateTimeType.Recent30Days:
                    timeType = FilterModifyTimeType.Today | FilterModifyTimeType.Yesterday | FilterModifyTimeType.Day1_7 | FilterModifyTimeType.Day7_30;
                    break;
                case DateTimeType.Customized:
                    timeType = _defModifyTimeType;
                    break;
            }
            return timeType;
        }

        /// <summary>
        /// The flags of every listed folder type are ORed together. For example, BPhoto and CVideo
        /// give Photo | Video. An empty or null list gives None.
        /// </summary>
        public static FilterFileType GetFilterFileType(this List<FolderType> folderTypes)
        {
            FilterFileType result = _defFileFormatType;
            if (folderTypes == null || folderTypes.Count == 0)
                return result;
            folderTypes.ForEach(o =>
            {
                result |= GetFilterFileType(o);
            });
            return result;
        }

        /// <summary>
        /// The flags of every listed status are ORed together. An empty or null list gives None.
        /// </summary>
        public static FilterFileStatusType GetFilterFileStatus(this List<FileStatusType> fileStatuses)
        {
            FilterFileStatusType result = _defFileStatusType;
            if (fileStatuses == null || fileStatuses.Count == 0)
                return result;
            fileStatuses.ForEach(o =>
            {
                result |= GetFilterFileStatus(o);
            });
            return result;
        }

        /// <summary>
        /// Unlike the type and status combiners, an empty or null list gives Size0_1M rather than
        /// None.
        /// </summary>
        public static FilterFileSizeType GetFilterFileSize(this List<FileSizeType> fileSizes)
        {
            FilterFileSizeType result = _defFileSizeType;
            if (fileSizes == null || fileSizes.Count == 0)
                return FilterFileSizeType.Size0_1M;
            fileSizes.ForEach(o =>
            {
                result |= GetFilterFileSize(o);
            });
            return result;
        }

        /// <summary>
        /// The date ranges are ORed together, so Today plus Recent30Days is the same as
        /// Recent30Days. An empty or null list gives None.
        /// </summary>
        public static FilterModifyTimeType GetFilterModifyTime(this List<DateTimeType> modifyTimes)
        {
            FilterModifyTimeType result = _defModifyTimeType;
            if (modifyTimes == null || modifyTimes.Count == 0)
                return result;
            modifyTimes.ForEach(o =>
            {
                result |= GetFilterModifyTime(o);
            });
            return result;
        }

        /// <summary>
        /// An empty or null list gives NoneTag rather than None, so it matches untagged files.
        /// </summary>
        public static FilterTagsType GetFilterTagsType(this List<FileTagsType> tagsTypes)
        {
            FilterTagsType result = _defFilterTagsType;
            if (tagsTypes == null || tagsTypes.Count == 0)
                return FilterTagsType.NoneTag;
            tagsTypes.ForEach(o =>
            {
                result |= GetFilterTagsType(o);
            });
            return result;
        }
    }
}
