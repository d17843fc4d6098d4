/*
 * Adds a child list to filter options and builds the file-type option on it. FileTypeFilterEx also
 * names a FolderType, but it extends SelectedBindBase directly, so it has no count, check or
 * snapshot fields.
 */
using System.Collections.Generic;

namespace DataRecoveryParser.Models
{
    /// <summary>
    /// 带子项的筛选基类
    /// </summary>
    public class ChildFilterBase : FilterStatusBase
    {
        /// <summary>
        /// Copied from the loaded filter data on each reload, separately from whatever Children
        /// holds.
        /// </summary>
        private bool _hasItems;
        /// <summary>
        /// Replaced as a whole on each reload rather than edited in place, and may be null or
        /// empty.
        /// </summary>
        private List<NameFilter> _children;

        /// <summary>
        /// 是否包含子项
        /// </summary>
        public bool HasItems
        {
            get => _hasItems;
            set
            {
                if (_hasItems != value)
                {
                    _hasItems = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 子项列表
        /// </summary>
        public List<NameFilter> Children
        {
            get => _children;
            set
            {
                if (_children != value)
                {
                    _children = value;
                    RaisePropertyChanged();
                }
            }
        }
    }

    /// <summary>
    /// 文件类型筛选
    /// </summary>
    public class FileTypeFilter : ChildFilterBase
    {
        private FolderType _name;

        public FolderType Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }
    }

    /// <summary>
    /// 文件类型筛选Ex
    /// </summary>
    public class FileTypeFilterEx : SelectedBindBase
    {
        private FolderType _name;

        public FolderType Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
