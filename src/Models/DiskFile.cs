/*
 * Holds one recovered file entry that protobuf-net reads and writes, with its bulky values kept in
 * compact form. Path strings are handed to DataParseHelper on set and rebuilt by it on get. The
 * Storage list of StorageInfo records exists only as the packed bytes in FileStoragesData. The
 * preview, repair, filter and parent-type members carry no protobuf tag, so they never travel with
 * the message.
 */
using System.Collections.Generic;
using DataRecoveryParser.Helper;
using ProtoBuf;

namespace DataRecoveryParser.Models
{
    [ProtoContract]
    [ProtoInclude(21, typeof(StorageInfo))]
    public class DiskFile : DiskBase
    {
        public int ParentTypeId { get; set; }

        /// <summary>
        /// _sourcePathIndex and _sourceName are the only local state behind SourcePath; the setter
        /// writes both and the getter needs both.
        /// </summary>
        private int _sourcePathIndex;
        private string _sourceName;

        [ProtoMember(1, DataFormat = DataFormat.TwosComplement)]
        public FileScanType ScanType { get; set; }

        [ProtoMember(3)]
        public bool IsExist { get; set; }

        [ProtoMember(4)]
        public bool IsLostLocation { get; set; }
        
        [ProtoMember(6)]
        public string TempFullPath { get; set; }

        /// <summary>
        /// The string is not kept: the setter passes it to SaveSourcePathToDic and stores the
        /// returned index plus the out name, and every get rebuilds the path from those two.
        /// </summary>
        [ProtoMember(7)]
        public string SourcePath
        {
            get
            {
                return DataParseHelper.UnCompressSourcePath(_sourceName, _sourcePathIndex);
            }
            set
            {
                _sourcePathIndex = DataParseHelper.SaveSourcePathToDic(value, out _sourceName);
            }
        }

        /// <summary>
        /// The override only forwards to DiskBase, which lets tag 8 be attached to the inherited
        /// Size; Create_time, Modify_time and Delete_time below work the same way with tags 9, 10
        /// and 15.
        /// </summary>
        [ProtoMember(8, DataFormat = DataFormat.TwosComplement)]
        public override ulong? Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = value;
            }
        }

        [ProtoMember(9, DataFormat = DataFormat.TwosComplement)]
        public override long? Create_time
        {
            get
            {
                return base.Create_time;
            }
            set
            {
                base.Create_time = value;
            }
        }

        [ProtoMember(10, DataFormat = DataFormat.TwosComplement)]
        public override long? Modify_time
        {
            get
            {
                return base.Modify_time;
            }
            set
            {
                base.Modify_time = value;
            }
        }

        /// <summary>
        /// Each get decodes FileStoragesData afresh, so the returned list is a new object and
        /// editing it changes nothing stored; with no stored bytes it returns null. The set
        /// compresses every entry and concatenates the records; a null value leaves
        /// FileStoragesData as it was, and an empty list stores an empty array, which then reads
        /// back as null.
        /// </summary>
        [ProtoMember(12)]
        public List<StorageInfo> Storage
        {
            get
            {
                return StorageInfo.ParseStoragesDataToList(FileStoragesData);
            }
            set
            {
                if (value != null)
                {
                    List<byte> data = new List<byte>();
                    foreach (var info in value)
                    {
                        data.AddRange(StorageInfo.Compress(info));
                    }
                    FileStoragesData = data.ToArray();

                    data.Clear();
                    data = null;
                }
            }
        }

        [ProtoMember(13, DataFormat = DataFormat.TwosComplement)]
        public TagsType TagType { get; set; }

        [ProtoMember(14)]
        public string TagName { get; set; }

        [ProtoMember(15, DataFormat = DataFormat.TwosComplement)]
        public override long? Delete_time
        {
            get
            {
                return base.Delete_time;
            }
            set
            {
                base.Delete_time = value;
            }
        }

        /// <summary>
        /// Rebuilt by DataParseHelper from _fileName and ParentId on each get; the setter passes
        /// the path to SavePathToDic, which fills _fileName through its out parameter.
        /// </summary>
        public override string FullPath
        {
            get
            {
                return DataParseHelper.UnCompressPath(this, _fileName, ParentId);
            }
            set
            {
                DataParseHelper.SavePathToDic(value, this, out _fileName);
            }
        }

        #region Properties
        /// <summary>
        /// Packed storage records as written by the Storage setter: per record, one tag byte plus 1
        /// to 8 bytes for each of its three values. This property is not itself a protobuf member.
        /// </summary>
        public byte[] FileStoragesData { get; set; }

        public int FilterKey { get; set; } = 0;

        private bool _isPreviewChecked;
        /// <summary>
        /// 左侧预览选择状态
        /// </summary>
        public bool IsPreviewChecked
        {
            get { return _isPreviewChecked; }
            set
            {
                // Change notification is raised only when the value actually changes; the other
                // flags below follow the same rule.
                if (_isPreviewChecked != value)
                {
                    _isPreviewChecked = value;
                    RaisePropertyChanged("IsPreviewChecked");
                }
            }
        }

        private bool _isPreviewSelected;
        /// <summary>
        /// 预览选择状态
        /// </summary>
        public bool IsPreviewSelected
        {
            get { return _isPreviewSelected; }
            set
            {
                if (_isPreviewSelected != value)
                {
                    _isPreviewSelected = value;
                    RaisePropertyChanged("IsPreviewSelected");
                }
            }
        }

        private bool _isRepairSuccessed;
        /// <summary>
        /// 是否修复成功
        /// </summary>
        public bool IsRepairSuccessed
        {
            get { return _isRepairSuccessed; }
            set
            {
                if (_isRepairSuccessed != value)
                {
                    _isRepairSuccessed = value;
                    RaisePropertyChanged("IsRepairSuccessed");
                }
            }
        }
        #endregion
    }
}
