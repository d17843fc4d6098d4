/*
 * Defines the filter dimensions as bit masks over one int: status uses bits 0-1, file type 2-11,
 * size 12-16, modify time 17-22 and tags 23-26, so one value from each can be combined without
 * overlap.
 */
using System;

namespace DataRecoveryParser.Models.Filter
{
    [Flags]
    public enum FilterFileStatusType : int
    {
        None = (0 << 0),

        /// <summary>
        /// Begin and End hold bit positions, not masks, for loops that shift 1 by each index; here
        /// End (1) has the same numeric value as LostFiles.
        /// </summary>
        Begin = 0,

        End = 1,

        LostFiles = (1 << 0),

        ExistingFiles = (1 << 1),

        All = LostFiles | ExistingFiles
    }

    [Flags]
    public enum FilterFileType : int
    {
        None = (0 << 0),

        Begin = 2,

        End = 11,

        Photo = (1 << 2),

        Document = (1 << 3),

        DocumentEx = (1 << 4),

        Video = (1 << 5),

        Audio = (1 << 6),

        Archive = (1 << 7),

        Email = (1 << 8),

        WebFile = (1 << 9),

        Others = (1 << 10),

        NoExt = (1 << 11),

        All = Photo | Document | DocumentEx | Video | Audio | Archive | Email | WebFile | Others | NoExt
    }

    [Flags]
    public enum FilterFileSizeType : int
    {
        None = (0 << 0),

        Begin = 12,

        End = 16,

        Size0_1M = (1 << 12),

        Size1M_10M = (1 << 13),

        Size10M_100M = (1 << 14),

        Size100M_500M = (1 << 15),

        Size500MMore = (1 << 16),

        All = Size0_1M | Size1M_10M | Size10M_100M | Size100M_500M | Size500MMore
    }

    [Flags]
    public enum FilterModifyTimeType : int
    {
        None = (0 << 0),

        Begin = 17,

        End = 22,

        Today = (1 << 17),

        Yesterday = (1 << 18),

        Day1_7 = (1 << 19),

        Day7_30 = (1 << 20),

        Day30More = (1 << 21),

        DayNull = (1 << 22),

        All = Today | Yesterday | Day1_7 | Day7_30 | Day30More | DayNull,

        /// <summary>
        /// Covers bits 17 to 21, meaning every time range except DayNull.
        /// </summary>
        AllTime = All & ~DayNull
    }

    public enum FilterTagsType : int
    {
        None = (0 << 0),

        Begin = 23,

        End = 26,

        Artists = (1 << 23),

        Camera = (1 << 24),

        LastEditor = (1 << 25),

        NoneTag = (1 << 26),

        /// <summary>
        /// All sets bits 23 to 26 even though this enum has no [Flags] attribute.
        /// </summary>
        All = Artists | Camera | LastEditor | NoneTag
    }
}
