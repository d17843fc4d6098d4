/*
 * Models a folder node in a tree that can be filled from several threads. It keeps three separate
 * child stores: ChildFolderDic for sub-folders by int key, a list of child file ids guarded by
 * _fileIdLock, and an observable Children collection that stays null until CreateChilds runs.
 * CreateChilds registers _childLock with WPF collection synchronization, and every Children
 * mutator here takes that same lock. This way, edits made from worker threads and reads by bound
 * views take turns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using DataRecoveryParser.Helper;

namespace DataRecoveryParser.Models
{
    public class DiskFolder : DiskBase
    {
        private uint _count;
        private bool _isExpanded;
        /// <summary>
        /// Guards _childFileIds for ChildFileIds, ChildFileCount and AddFileIds.
        /// </summary>
        private readonly object _fileIdLock = new object();
        /// <summary>
        /// Lock object handed to WPF through EnableCollectionSynchronization in CreateChilds and
        /// taken by every Children mutator.
        /// </summary>
        private readonly object _childLock = new object();
        private bool _isHasChildItems;
        private List<int> _childFileIds;
        private ObservableCollection<DiskFolder> _children;

        public DiskFolder()
        {
            IsChecked = false;
            IsFolder = true;

            ChildFolderDic = new SafeDictionary<int, DiskFolder>();
            _childFileIds = new List<int>();
        }

        /// <summary>
        /// 子节点数量
        /// </summary>
        public uint Count
        {
            get { return _count; }
            set
            {
                if (_count != value)
                {
                    _count = value;
                    RaisePropertyChanged("Count");
                }
            }
        }

        /// <summary>
        /// 展开
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    RaisePropertyChanged("IsExpanded");
                }
            }
        }

        //树状层级
        public ushort Level { get; set; }

        //是否内含子节点
        public bool IsHasChildItems
        {
            get
            {
                return _isHasChildItems;
            }
            set
            {
                if (_isHasChildItems != value)
                {
                    _isHasChildItems = value;
                    RaisePropertyChanged("IsHasChildItems");
                }
            }
        }

        /// <summary>
        /// 文件路径
        /// </summary>
        public override string FullPath
        {
            get
            {
                // Folders flagged IsTypeFolder have no path; every other folder rebuilds its path
                // from Id alone through DataParseHelper.
                if (IsTypeFolder)
                {
                    return null;
                }
                else
                {   //文件夹只有全路径，没有文件名
                    return DataParseHelper.UnCompressPath(this.Id);
                }
            }
        }

        /// <summary>
        /// 子文件夹(线程安全)
        /// </summary>
        public SafeDictionary<int, DiskFolder> ChildFolderDic { get; private set; }

        /// <summary>
        /// 保存的子文件id列表(线程安全)
        /// </summary>
        public List<int> ChildFileIds
        {
            // Returns a snapshot copied under the lock, so callers can enumerate it while
            // AddFileIds keeps adding; ids added later do not appear in the copy.
            get
            {
                //获取副本
                lock (_fileIdLock)
                {
                    return new List<int>(_childFileIds);
                }
            }
        }

        /// <summary>
        /// 保存的子文件id列表(非线程安全)
        /// </summary>
        public List<int> NoLockChildFileIds
        {
            // Hands out the live list with no lock: edits through it change this folder, and
            // enumerating it while AddFileIds runs on another thread can throw.
            get
            {
                return _childFileIds;
            }
        }

        /// <summary>
        /// 保存的子文件个数
        /// </summary>
        public uint ChildFileCount
        {
            get
            {
                lock (_fileIdLock)
                {
                    return (uint)_childFileIds.Count;
                }
            }
        }

        /// <summary>
        /// 内含子文件夹或文件（界面显示）
        /// </summary>
        public ObservableCollection<DiskFolder> Children
        {
            get
            {
                return _children;
            }
            set
            {
                if (_children != value)
                {
                    _children = value;
                    RaisePropertyChanged("Children");
                }
            }
        }

        /// <summary>
        /// 创建界面文件列表对象
        /// </summary>
        public void CreateChilds()
        {
            try
            {
                // Creates the collection once, and a second call keeps the existing one. Children
                // must exist before AddChild, InsertChild, MoveChild or RemoveChild is called,
                // because they use it without a null check. Any exception here is swallowed, which
                // can leave Children set but not registered.
                if (Children == null)
                {
                    Children = new ObservableCollection<DiskFolder>();
                    // Makes WPF take _childLock whenever it reads this collection, which is why
                    // the mutators below lock the same object when they are called from other
                    // threads.
                    BindingOperations.EnableCollectionSynchronization(
                        Children, _childLock);
                }
            }
            catch { }
        }

        /// <summary>
        /// 添加子文件夹（线程安全）
        /// </summary>
        /// <param name="folder"></param>
        public void AddChild(DiskFolder folder)
        {
            lock (_childLock)
            {
                Children.Add(folder);
            }
        }

        public void InsertChild(int index, DiskFolder folder)
        {
            lock (_childLock)
            {
                Children.Insert(index, folder);
            }
        }

        public void AddChild(IEnumerable<DiskFolder> folders)
        {
            lock (_childLock)
            {
                // The whole batch is added under one hold of the lock; each Add still raises its
                // own change notification.
                foreach (var folder in folders)
                {
                    Children.Add(folder);
                }
            }
        }

        public void MoveChild(int oldIndex,int newIndex)
        {
            lock (_childLock)
            {
                Children.Move(oldIndex, newIndex);
            }
        }

        public void RemoveChild(DiskFolder folder)
        {
            lock (_childLock)
            {
                Children.Remove(folder);
            }
        }

        /// <summary>
        /// 添加子文件（线程安全）
        /// </summary>
        /// <param name="ids"></param>
        public void AddFileIds(IEnumerable<int> ids)
        {
            lock(_fileIdLock)
            {
                // A null ids makes AddRange throw inside the lock, and the list is left unchanged.
                _childFileIds.AddRange(ids);
            }
        }

        public DiskFolder Copy()
        {
            // Copies identity and display fields only. The copy starts with IsChecked false, an
            // empty ChildFolderDic and file id list, null Children, Count 0 and IsExpanded false.
            return new DiskFolder()
            {
                Id = this.Id,
                ParentId = this.ParentId,
                FileName = this.FileName,
                FolderType = this.FolderType,
                PartitionType = this.PartitionType,
                MountPoint = this.MountPoint,
                Level = this.Level,
                IsTypeFolder = this.IsTypeFolder
            };
        }
    }
}
