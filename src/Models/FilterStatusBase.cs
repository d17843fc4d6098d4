/*
 * Defines the state that every filter option shares: a file count, a tri-state check, and
 * snapshots of the check and the selection that let a drop-down session be undone.
 * FileStatusFilter adds a FileStatusType name on top. OldSelected here pairs with IsSelected,
 * which comes from SelectedBindBase.
 */
using DataRecoveryParser.Helper;

namespace DataRecoveryParser.Models
{
    /// <summary>
    /// 筛选项的基类
    /// </summary>
    public class FilterStatusBase : SelectedBindBase
    {
        private int _count;
        /// <summary>
        /// Starts unchecked. Null marks a partial state, where only some of the option's children,
        /// or of the other options, are selected.
        /// </summary>
        private bool? _isChecked = false;
        private bool? _oldChecked = false;
        private bool _oldSelected;

        /// <summary>
        /// Number of files the option matches, copied from FilterConverter results on each reload.
        /// </summary>
        public int Count
        {
            get => _count;
            set
            {
                if (_count != value)
                {
                    _count = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 是否被选中
        /// 三种状态，选中，未选中，选中一部分
        /// </summary>
        public bool? IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 打开下拉列表，记录上一次的IsChecked
        /// </summary>
        public bool? OldChecked
        {
            get => _oldChecked;
            set
            {
                // Unlike the other setters, this raises no change notification; RecordChecked
                // writes it and UndoChecked reads it back.
                _oldChecked = value;
            }
        }

        /// <summary>
        /// Snapshot of IsSelected, taken by RecordChecked and restored by UndoChecked.
        /// </summary>
        public bool OldSelected
        {
            get => _oldSelected;
            set
            {
                if (_oldSelected != value)
                {
                    _oldSelected = value;
                    RaisePropertyChanged();
                }
            }
        }
    }

    /// <summary>
    /// 文件状态筛选
    /// </summary>
    public class FileStatusFilter : FilterStatusBase
    {
        private FileStatusType _name;

        public FileStatusType Name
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
