/*
 * Bindable wrapper that pairs a DiskBase with per-view scan and search selection flags and a
 * visibility flag. DiskData and the two selection flags raise PropertyChanged when they change;
 * visibility is stored atomically and raises nothing.
 */
using System.Threading;

namespace DataRecoveryParser.Models
{
    public class DiskBaseWrapper : BindBase
    {
        private DiskBase _diskData;

        private bool _isScanSelected;

        private bool _isSearchSelected;

        /// <summary>
        /// Held as a long (1 or 0) so Interlocked can read and write it atomically across threads.
        /// The IsVisiable setter raises no PropertyChanged, so bound views are not told of changes.
        /// </summary>
        private long _isVisiable;

        public DiskBase DiskData
        {
            get
            {
                return _diskData;
            }
            set
            {
                // Reference comparison: assigning the same object again raises no event.
                if (_diskData != value)
                {
                    _diskData = value;
                    RaisePropertyChanged("DiskData");
                }
            }
        }

        public bool IsScanSelected
        {
            get
            {
                return _isScanSelected;
            }
            set
            {
                if (_isScanSelected != value)
                {
                    _isScanSelected = value;
                    RaisePropertyChanged("IsScanSelected");
                }
            }
        }

        public bool IsSearchSelected
        {
            get
            {
                return _isSearchSelected;
            }
            set
            {
                if (_isSearchSelected != value)
                {
                    _isSearchSelected = value;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IsVisiable
        {
            get
            {
                return Interlocked.Read(ref _isVisiable) == 1;
            }
            set
            {
                Interlocked.Exchange(ref _isVisiable, value ? 1 : 0);
            }
        }

    }
}
