/*
 * Defines the tag filter option, which can hold children, and NameFilter, the named child entry
 * listed under tag and type options.
 */
namespace DataRecoveryParser.Models
{
    /// <summary>
    /// 文件标记筛选
    /// </summary>
    public class FileTagsFilter : ChildFilterBase
    {
        private FileTagsType _name;

        public FileTagsType Name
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

    public class NameFilter : FilterStatusBase
    {
        private string _name;

        public string Name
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

        /// <summary>
        /// Set by ChildFilterCondition to the owning option after each load. Checked(NameFilter)
        /// ignores a child whose Parent is not of the condition's item type.
        /// </summary>
        public object Parent { get; set; }
    }
}
