/*
 * Defines the protobuf contract for the device-info message, with disks, volumes and the TRIM
 * status in fields 1 to 3. Also defines an abstract bindable base that holds identity, path, type,
 * size and time fields, plus check and decode state that notifies views when it changes. DiskBase
 * declares no ProtoMember fields of its own.
 */
using DataRecoveryParser.Helper;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace DataRecoveryParser.Models
{
    [ProtoContract]
    [ProtoInclude(4, typeof(Disk))]
    [ProtoInclude(5, typeof(DiskPartition))]
    public class DiskWrapper
    {
        [ProtoMember(1)]
        public List<Disk> Disks { get; set; }
        [ProtoMember(2)]
        public List<DiskPartition> Volumes { get; set; }

        /// <summary>
        /// ParseDeviceInfo treats only the value 1 as TRIM enabled.
        /// </summary>
        [ProtoMember(3, DataFormat = DataFormat.FixedSize)]
        public int SystemTrimStatus { get; set; }

    }

    [ProtoContract]
    public abstract class DiskBase : SelectedBindBase
    {
        public int Id { get; set; }

        public int ParentId { get; set; }

        public string FileName { get { return _fileName; } set { _fileName = value; } }

        protected string _fileName;

        #region 右侧文件列表添加的属性以供选中以及share、快速查看用

        public string MountPoint { get; set; }


        public virtual string FullPath { get; set; }

        public FolderType FolderType { get; set; }

        public DiskPartitionType PartitionType { get; set; }

        public string Extension
        {
            get
            {

                // Takes whatever GetExtension returns for FileName, lower-cases it and trims
                // leading dots. The value is computed on every read, not stored.
                return  FileName.GetExtension().ToLowerInvariant().TrimStart(new[] { '.' });
            }
        }
        

        public virtual UInt64? Size { get; set; }
        public virtual Int64? Create_time { get; set; }
        public virtual Int64? Modify_time { get; set; }
        public virtual Int64? Delete_time { get; set; }
        public bool IsFolder { get; set; }
        #endregion


        public bool IsTypeFolder { get; set; }

        private bool? _isChecked = false;
        /// <summary>
        /// Nullable, so null is a third value besides true and false; the event fires only on an
        /// actual change.
        /// </summary>
        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged();
                }
            }
        }

        private bool? _isSearchChecked = false;

        public bool? IsSearchChecked
        {
            get { return _isSearchChecked; }
            set
            {
                if (_isSearchChecked != value)
                {
                    _isSearchChecked = value;
                    RaisePropertyChanged();
                }
            }
        }

        private FileDecode _fileDecode;

        public FileDecode FileDecode
        {
            get { return _fileDecode; }
            set
            {
                if (_fileDecode != value)
                {
                    _fileDecode = value;
                    RaisePropertyChanged();
                }
            }
        }
    }
}
