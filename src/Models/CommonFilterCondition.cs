/*
 * Holds the options of one filter drop-down and keeps their check marks, selection flags and
 * snapshots consistent with each other. Items[0] acts as the all-options entry, and its IsChecked
 * summarizes the rest; Checked recomputes that link after each click. Opening the drop-down
 * through IsDropDownOpen builds the item list once, then loads per-option counts from
 * FilterConverter on a background task, disabling the control until the counts arrive. Closing it
 * either records the new state as the snapshot or restores the previous snapshot, depending on
 * IsConfirmFilter. ChildFilterCondition extends this to options that carry NameFilter children,
 * merging freshly loaded children with earlier choices by name.
 */
using DataRecoveryParser.Helper;
using DataRecoveryParser.Helper.Filter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DataRecoveryParser.Models
{
    /// <summary>
    /// 文件筛选的基类
    /// </summary>
    public class CommonFilterCondition<T> : BindBase where T : FilterStatusBase, new()
    {
        /// <summary>
        /// Defaults to the generic argument and decides which Init method UpdateItems runs; setting
        /// it raises no change notification.
        /// </summary>
        private Type _filterType = typeof(T);
        /// <summary>
        /// Null until the first open. After that the same list is kept, so choices survive
        /// reopening. Every method here treats index 0 as the all-options entry.
        /// </summary>
        private List<T> _items;
        /// <summary>
        /// Set by RecordChecked, UndoChecked and ResetChecked only, so it follows the committed
        /// state rather than clicks made while the drop-down is open.
        /// </summary>
        private bool _hasCheckedItems;
        private bool _isDropDownOpen;
        private bool _isEnabled;

        /// <summary>
        /// 列表
        /// </summary>
        public List<T> Items
        {
            get => _items;
            set
            {
                if (_items != value)
                {
                    _items = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 筛选的类型
        /// </summary>
        public Type FilterType
        {
            get => _filterType;
            set
            {
                _filterType = value;
            }
        }

        /// <summary>
        /// 是否有选中项
        /// </summary>
        public bool HasCheckedItems
        {
            get => _hasCheckedItems;
            set
            {
                if (_hasCheckedItems != value)
                {
                    _hasCheckedItems = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsDropDownOpen
        {
            get => _isDropDownOpen;
            set
            {
                if (_isDropDownOpen != value)
                {
                    _isDropDownOpen = value;
                    RaisePropertyChanged();

                    // Both helpers run on every change and each ignores the direction it does not
                    // handle: on close UpdateChecked commits or rolls back, and on open
                    // UpdateItems reloads the counts.
                    UpdateChecked(value);
                    UpdateItems(value);
                }
            }
        }

        /// <summary>
        /// When true at the moment the drop-down closes, the edits are recorded as the new
        /// snapshot; when false, they are rolled back to the last snapshot.
        /// </summary>
        public bool IsConfirmFilter { get; set; }

        /// <summary>
        /// Cleared when a count reload starts and set again in that reload's continuation.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Handles a click on one option. Clicking Items[0] makes every item's IsSelected follow
        /// that entry's IsChecked, with null counting as unchecked. Clicking any other option
        /// changes nothing on that option itself; it only re-derives Items[0].IsChecked from the
        /// other items' IsSelected.
        /// </summary>
        public virtual void Checked(T filter)
        {
            if (Items == null || Items.Count == 0) return;

            if (filter == Items[0])
            {
                foreach (var item in Items)
                {
                    item.IsSelected = filter.IsChecked == true;
                }
            }
            else
            {
                // Example: with three further options, all selected gives true, two selected gives
                // null (partial), and none selected gives false. With only Items[0] present, All
                // over the empty remainder is true.
                if (Items.Skip(1).All(p => p.IsSelected))
                {
                    Items[0].IsChecked = true;
                }
                else if (Items.Skip(1).Any(p => p.IsSelected))
                {
                    Items[0].IsChecked = null;
                }
                else
                {
                    Items[0].IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Closing the drop-down first lets UpdateChecked commit or roll back if it was open. The
        /// live state and both snapshots of every item are cleared only after that, so a later
        /// rollback also lands on the cleared state.
        /// </summary>
        public virtual void ResetChecked()
        {
            IsDropDownOpen = false;

            HasCheckedItems = false;
            if (Items == null || Items.Count == 0) return;
            foreach (var item in Items)
            {
                item.IsChecked = false;
                item.OldChecked = false;
                item.IsSelected = item.OldSelected = false;
            }
        }

        /// <summary>
        /// Restores each item from its Old snapshot, discarding every edit made since the last
        /// RecordChecked.
        /// </summary>
        public virtual void UndoChecked()
        {
            if (Items == null || Items.Count == 0) return;
            foreach (var item in Items)
            {
                item.IsChecked = item.OldChecked;
                item.IsSelected = item.OldSelected;
            }

            // Forcing false first makes the following assignment raise a change notification even
            // when the recomputed value is true again, so listeners see an update after every
            // undo.
            if (HasCheckedItems)
            {
                HasCheckedItems = false;
            }

            // Items[0] is included here, so any selected item, the all-options entry too, makes
            // this true.
            HasCheckedItems = Items.Any(p => p.IsSelected);
        }

        /// <summary>
        /// Copies the live state into the snapshots that a later UndoChecked returns to, then
        /// refreshes HasCheckedItems in the same way UndoChecked does.
        /// </summary>
        public virtual void RecordChecked()
        {
            if (Items == null || Items.Count == 0) return;
            foreach (var item in Items)
            {
                item.OldChecked = item.IsChecked;
                item.OldSelected = item.IsSelected;
            }

            if (HasCheckedItems)
            {
                HasCheckedItems = false;
            }

            HasCheckedItems = Items.Any(p => p.IsSelected);
        }

        private void UpdateItems(bool isOpen)
        {
            if (!isOpen) return;

            // Skips the reload when the all-options count already equals
            // DataParseHelper.ScanTotalFileCount. In every other case, including the first open
            // while Items is null, counts are fetched again.
            if (Items != null && Items.Count > 0 && Items[0].Count == DataParseHelper.ScanTotalFileCount) return;

            // Stays disabled until the matching Init method's continuation re-enables it; if
            // FilterType matches none of the branches below, nothing sets it back.
            IsEnabled = false;

            if (FilterType == typeof(FileStatusFilter))
            {
                InitFileStatusFilter();
            }
            else if (FilterType == typeof(FileSizeFilter))
            {
                InitFileSizeFilter();
            }
            else if (FilterType == typeof(DateTimeFilter))
            {
                InitDateTimeFilter();
            }
            else if (FilterType == typeof(FileTypeFilter))
            {
                InitFileTypeFilter();
            }
            else if (FilterType == typeof(FileTagsFilter))
            {
                InitFileTagsFilter();
            }
        }

        /// <summary>
        /// 初始化文件状态筛选
        /// </summary>
        private void InitFileStatusFilter()
        {
            // The list is built only while it is null, so existing items and their check states
            // are kept across reloads and only Count is refreshed.
            if (Items == null)
            {
                List<T> items = new List<T>();
                // Creates one item per enum value from AllStatus through ExistFile in declared
                // order, so index 0 is AllStatus.
                for (FileStatusType type = FileStatusType.AllStatus; type <= FileStatusType.ExistFile; type++)
                {
                    T item = new T();
                    (item as FileStatusFilter).Name = type;
                    items.Add(item);
                }

                Items = items;
            }

            // Counts are fetched on a pool thread so the opening call returns at once.
            var task = Task.Factory.StartNew(() =>
            {
                return FilterConverter.GetFileStatusFilter();
            }, TaskCreationOptions.PreferFairness);

            // ConfigureAwait(true) resumes on the captured context, so the property updates below
            // run where the drop-down was opened rather than on the pool thread.
            task.ConfigureAwait(true).GetAwaiter().OnCompleted(() =>
            {
                try
                {
                    // Re-enabled before any check, so the control comes back even when the result
                    // is null or the copy below throws.
                    IsEnabled = true;

                    if (task.Result == null) return;

                    for (int i = 0; i < Items.Count; i++)
                    {
                        // Copies by index, relying on the result listing the same options in the
                        // same order with at least as many entries. An out-of-range index, or a
                        // faulted task surfacing through Result, ends in the empty catch and
                        // leaves the remaining counts as they were.
                        Items[i].Count = task.Result[i].Count;
                    }
                }
                catch { }
            });
        }

        /// <summary>
        /// 初始化文件大小筛选
        /// </summary>
        private void InitFileSizeFilter()
        {
            // Same pattern as InitFileStatusFilter over FileSizeType, from AllSize through
            // Size500MMore, with counts from FilterConverter.GetFileSizeFilter.
            if (Items == null)
            {
                List<T> items = new List<T>();
                for (FileSizeType type = FileSizeType.AllSize; type <= FileSizeType.Size500MMore; type++)
                {
                    T item = new T();
                    (item as FileSizeFilter).Name = type;
                    items.Add(item);
                }

                Items = items;
            }

            var task = Task.Factory.StartNew(() =>
            {
                return FilterConverter.GetFileSizeFilter();
            }, TaskCreationOptions.PreferFairness);

            task.ConfigureAwait(true).GetAwaiter().OnCompleted(() =>
            {
                try
                {

                    IsEnabled = true;
                    if (task.Result == null) return;

                    for (int i = 0; i < Items.Count; i++)
                    {
                        Items[i].Count = task.Result[i].Count;
                    }
                }
                catch { }
            });
        }

        /// <summary>
        /// 初始化日期筛选
        /// </summary>
        private void InitDateTimeFilter()
        {
            // Same pattern over DateTimeType, from AllDate through Customized, with counts from
            // FilterConverter.GetDateTimeFilter.
            if (Items == null)
            {
                List<T> items = new List<T>();
                for (DateTimeType type = DateTimeType.AllDate; type <= DateTimeType.Customized; type++)
                {
                    T item = new T();
                    (item as DateTimeFilter).Name = type;
                    items.Add(item);
                }

                Items = items;
            }

            var task = Task.Factory.StartNew(() =>
            {
                return FilterConverter.GetDateTimeFilter();
            }, TaskCreationOptions.PreferFairness);

            task.ConfigureAwait(true).GetAwaiter().OnCompleted(() =>
            {
                try
                {

                    IsEnabled = true;
                    if (task.Result == null) return;

                    for (int i = 0; i < Items.Count; i++)
                    {
                        Items[i].Count = task.Result[i].Count;
                    }
                }
                catch { }
            });
        }

        /// <summary>
        /// 初始化文件类型筛选
        /// </summary>
        protected virtual void InitFileTypeFilter()
        {

        }

        /// <summary>
        /// 初始化文件标记筛选
        /// </summary>
        protected virtual void InitFileTagsFilter()
        {

        }

        /// <summary>
        /// Runs only on close. IsConfirmFilter decides whether the session's edits become the new
        /// snapshot or are undone.
        /// </summary>
        private void UpdateChecked(bool isOpen)
        {
            if (isOpen) return;
            if (IsConfirmFilter)
            {
                RecordChecked();
            }
            else
            {
                UndoChecked();
            }
        }
    }

    /// <summary>
    /// 带子项的文件筛选类型
    /// </summary>
    public class ChildFilterCondition<T> : CommonFilterCondition<T> where T : ChildFilterBase, new()
    {
        /// <summary>
        /// Click handling for options that may have children. Here an option's IsChecked is its
        /// tri-state summary and the children carry IsSelected, so Items[0] is derived from the
        /// options' IsChecked rather than their IsSelected.
        /// </summary>
        public override void Checked(T filter)
        {
            if (filter == null || Items == null || Items.Count == 0) return;

            if (filter == Items[0])
            {
                // Clicking the all-options entry marks it selected and copies its IsChecked onto
                // every option, then selects or deselects every child to match; a partial (null)
                // value deselects the children.
                filter.IsSelected = true;
                foreach (var item in Items)
                {
                    item.IsChecked = filter.IsChecked;
                    if (item.Children != null)
                    {
                        foreach (var child in item.Children)
                        {
                            child.IsSelected = item.IsChecked == true;
                        }
                    }
                }
            }
            else
            {
                // A non-all option with children selects or deselects all of them to follow its
                // own check. A childless option is simply marked selected, whatever its check
                // state.
                if (filter.Children != null && filter.Children.Count > 0)
                {
                    foreach (var item in filter.Children)
                    {
                        item.IsSelected = filter.IsChecked == true;
                    }
                }
                else
                {
                    filter.IsSelected = true;
                }

                // Example: option states true, null, false give null for Items[0]; true, true give
                // true; false, false give false. A partial option counts toward the partial
                // result, not toward all.
                if (Items.Skip(1).All(p => p.IsChecked == true))
                {
                    Items[0].IsChecked = true;
                }
                else if (Items.Skip(1).Any(p => p.IsChecked != false))
                {
                    Items[0].IsChecked = null;
                }
                else
                {
                    Items[0].IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Like the base reset, but it also clears every child's live state and snapshots.
        /// </summary>
        public override void ResetChecked()
        {
            IsDropDownOpen = false;
            HasCheckedItems = false;
            if (Items == null || Items.Count == 0) return;
            foreach (var item in Items)
            {
                item.IsSelected = item.OldSelected = false;
                item.IsChecked = item.OldChecked = false;
                if (item.Children != null)
                {
                    foreach (var child in item.Children)
                    {
                        child.IsChecked = child.OldChecked = false;
                        child.OldSelected = child.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Rolls children back together with the options that own them.
        /// </summary>
        public override void UndoChecked()
        {
            if (Items == null || Items.Count == 0) return;
            foreach (var item in Items)
            {
                item.IsChecked = item.OldChecked;
                item.IsSelected = item.OldSelected;
                if (item.Children != null)
                {
                    foreach (var child in item.Children)
                    {
                        child.IsChecked = child.OldChecked;
                        child.IsSelected = child.OldSelected;
                    }
                }
            }

            if (HasCheckedItems)
            {
                HasCheckedItems = false;
            }

            // Partial options count here. The base class counts items whose IsSelected is set
            // instead.
            HasCheckedItems = Items.Any(p => p.IsChecked != false);
        }

        /// <summary>
        /// Snapshots the children too, then refreshes HasCheckedItems the same way UndoChecked
        /// does.
        /// </summary>
        public override void RecordChecked()
        {
            if (Items == null || Items.Count == 0) return;
            foreach (var item in Items)
            {
                item.OldChecked = item.IsChecked;
                item.OldSelected = item.IsSelected;
                if (item.Children != null)
                {
                    foreach (var child in item.Children)
                    {
                        child.OldChecked = child.IsChecked;
                        child.OldSelected = child.IsSelected;
                    }
                }
            }

            if (HasCheckedItems)
            {
                HasCheckedItems = false;
            }

            HasCheckedItems = Items.Any(p => p.IsChecked != false);
        }

        /// <summary>
        /// Handles a click on a child. Its Parent must be an option of type T, otherwise nothing
        /// happens. The parent's IsChecked is derived from its children's IsSelected, and then
        /// Items[0] is derived from the options as in Checked(T).
        /// </summary>
        public void Checked(NameFilter filter)
        {
            if (filter == null || !(filter.Parent is T parent)) return;

            // Example: children selected, unselected, selected give the parent null; all three
            // selected give true.
            if (parent.Children.All(p => p.IsSelected))
            {
                parent.IsChecked = true;
            }
            else if (parent.Children.Any(p => p.IsSelected))
            {
                parent.IsChecked = null;
            }
            else
            {
                parent.IsChecked = false;
            }

            if (Items.Skip(1).All(p => p.IsChecked == true))
            {
                Items[0].IsChecked = true;
            }
            else if (Items.Skip(1).Any(p => p.IsChecked != false))
            {
                Items[0].IsChecked = null;
            }
            else
            {
                Items[0].IsChecked = false;
            }
        }

        /// <summary>
        /// Follows the base Init pattern over FolderType from AllType through JNoExtension, but
        /// each option's children are replaced by the freshly loaded list, with earlier choices
        /// carried over.
        /// </summary>
        protected override void InitFileTypeFilter()
        {
            if (Items == null)
            {
                List<T> items = new List<T>();
                for (FolderType type = FolderType.AllType; type <= FolderType.JNoExtension; type++)
                {
                    T item = new T();
                    (item as FileTypeFilter).Name = type;
                    items.Add(item);
                }

                Items = items;
            }

            var task = Task.Factory.StartNew(() =>
            {
                return FilterConverter.GetFileTypeFilter();
            }, TaskCreationOptions.PreferFairness);

            task.ConfigureAwait(true).GetAwaiter().OnCompleted(() =>
            {
                try
                {

                    IsEnabled = true;
                    if (task.Result == null) return;

                    for (int i = 0; i < Items.Count; i++)
                    {
                        // Count and HasItems are copied for every option by index; how the
                        // children are handled depends on the option's current check.
                        Items[i].Count = task.Result[i].Count;
                        Items[i].HasItems = task.Result[i].HasItems;

                        // A checked or partial option with a non-empty loaded list needs its
                        // choices carried over onto the new children.
                        if (Items[i].IsChecked != false && task.Result[i].Children != null && task.Result[i].Children.Count > 0)
                        {
                            if (Items[i].IsChecked == true)
                            {
                                // A fully checked option selects every new child and also writes
                                // that into the snapshot, so a later undo keeps them selected.
                                foreach (var item in task.Result[i].Children)
                                {
                                    item.IsChecked = true;
                                    item.OldChecked = true;
                                    item.IsSelected = true;
                                    item.OldSelected = true;
                                }
                            }
                            else
                            {
                                // A partial option matches new children to old ones by Name. With
                                // duplicate old names the first entry wins, and names not seen
                                // before keep whatever state the loaded list gave them.
                                Dictionary<string, NameFilter> children = new Dictionary<string, NameFilter>();
                                if (Items[i].Children != null)
                                {
                                    foreach (var item in Items[i].Children)
                                    {
                                        if (!children.ContainsKey(item.Name))
                                        {
                                            children.Add(item.Name, item);
                                        }
                                    }
                                }
                                foreach (var item in task.Result[i].Children)
                                {
                                    if (children.ContainsKey(item.Name))
                                    {
                                        item.IsChecked = children[item.Name].IsChecked;
                                        item.OldChecked = children[item.Name].OldChecked;
                                        item.IsSelected = children[item.Name].IsSelected;
                                        item.OldSelected = children[item.Name].OldSelected;
                                    }
                                }
                                children = null;
                            }
                            // The loaded list replaces the old one and the option's check is
                            // re-derived from it. Example: old a selected and b not, loaded a, b,
                            // c with c unselected, gives a selected and b, c not, so the option
                            // stays partial (null).
                            Items[i].Children = task.Result[i].Children;

                            if (Items[i].Children.All(p => p.IsSelected))
                            {
                                Items[i].IsChecked = true;
                            }
                            else if (Items[i].Children.Any(p => p.IsSelected))
                            {
                                Items[i].IsChecked = null;
                            }
                            else
                            {
                                Items[i].IsChecked = false;
                            }
                            // These back-links let Checked(NameFilter) find the option that owns a
                            // clicked child.
                            foreach (var item in Items[i].Children)
                            {
                                item.Parent = Items[i];
                            }
                        }
                        else
                        {
                            // Unchecked options, and options whose loaded children are null or
                            // empty, take the new list as it is; each child is selected only when
                            // the option is fully checked.
                            Items[i].Children = task.Result[i].Children;
                            if (Items[i].Children != null)
                            {
                                foreach (var child in Items[i].Children)
                                {
                                    child.Parent = Items[i];
                                    child.IsSelected = Items[i].IsChecked == true;
                                }
                            }
                        }
                    }
                }
                catch { }
            });
        }

        /// <summary>
        /// Same loading and merging as InitFileTypeFilter, over FileTagsType from AllTag through
        /// NoneTag, with data from FilterConverter.GetFileTagsFilter.
        /// </summary>
        protected override void InitFileTagsFilter()
        {
            if (Items == null)
            {
                List<T> items = new List<T>();
                for (FileTagsType type = FileTagsType.AllTag; type <= FileTagsType.NoneTag; type++)
                {
                    T item = new T();
                    (item as FileTagsFilter).Name = type;
                    items.Add(item);
                }

                Items = items;
            }

            var task = Task.Factory.StartNew(() =>
            {
                return FilterConverter.GetFileTagsFilter();
            }, TaskCreationOptions.PreferFairness);

            task.ConfigureAwait(true).GetAwaiter().OnCompleted(() =>
            {
                try
                {
                    IsEnabled = true;
                    if (task.Result == null) return;

                    for (int i = 0; i < Items.Count; i++)
                    {
                        Items[i].Count = task.Result[i].Count;
                        Items[i].HasItems = task.Result[i].HasItems;

                        // Children are merged exactly as in InitFileTypeFilter, including the
                        // carry-over by Name for partial options.
                        if (Items[i].IsChecked != false && task.Result[i].Children != null && task.Result[i].Children.Count > 0)
                        {
                            if (Items[i].IsChecked == true)
                            {
                                foreach (var item in task.Result[i].Children)
                                {
                                    item.IsChecked = true;
                                    item.OldChecked = true;
                                    item.IsSelected = true;
                                    item.OldSelected = true;
                                }
                            }
                            else
                            {
                                Dictionary<string, NameFilter> children = new Dictionary<string, NameFilter>();
                                if (Items[i].Children != null)
                                {
                                    foreach (var item in Items[i].Children)
                                    {
                                        if (!children.ContainsKey(item.Name))
                                        {
                                            children.Add(item.Name, item);
                                        }
                                    }
                                }
                                foreach (var item in task.Result[i].Children)
                                {
                                    if (children.ContainsKey(item.Name))
                                    {
                                        item.IsChecked = children[item.Name].IsChecked;
                                        item.OldChecked = children[item.Name].OldChecked;
                                        item.IsSelected = children[item.Name].IsSelected;
                                        item.OldSelected = children[item.Name].OldSelected;
                                    }
                                }
                                children = null;
                            }
                            Items[i].Children = task.Result[i].Children;

                            if (Items[i].Children.All(p => p.IsSelected))
                            {
                                Items[i].IsChecked = true;
                            }
                            else if (Items[i].Children.Any(p => p.IsSelected))
                            {
                                Items[i].IsChecked = null;
                            }
                            else
                            {
                                Items[i].IsChecked = false;
                            }
                            foreach (var item in Items[i].Children)
                            {
                                item.Parent = Items[i];
                            }
                        }
                        else
                        {
                            Items[i].Children = task.Result[i].Children;
                            if (Items[i].Children != null)
                            {
                                foreach (var child in Items[i].Children)
                                {
                                    child.Parent = Items[i];
                                    child.IsSelected = Items[i].IsChecked == true;
                                }
                            }
                        }
                    }
                }
                catch { }
            });
        }
    }
}
