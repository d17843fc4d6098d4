/*
 * Adds a selection flag to BindBase that notifies views when it changes. IgnoreDataMember keeps it
 * out of data-contract serialization, and it has no ProtoMember.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace DataRecoveryParser.Models
{
    public abstract class SelectedBindBase : BindBase
    {
        private bool _isSelected;

        [IgnoreDataMember]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if(_isSelected !=value)
                {
                    _isSelected = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
