/*
 * Tests the model types on their own: how storage runs are packed and read back, how DiskFolder
 * reads its path and keeps children, when a partition counts as deep-scan-only and how it copies,
 * when change notifications fire, and the average size in ExtFileRecords.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DataRecoveryParser.Models;
using Xunit;

namespace DataRecoveryParser.Tests
{
    public class ModelTests
    {
        [Fact]
        public void StorageRuns_AreKeptCompressedAndReadBack()
        {
            // Two runs of different magnitude. The second has an offset above 32 bits.
            var first = new StorageInfo { Offset = 5, Start = 300, Size = 70000 };
            var second = new StorageInfo { Offset = 5000000000, Start = 9, Size = 1 };
            var packed = StorageInfo.Compress(first);
            // The test expects the first run to pack into 8 bytes.
            Assert.Equal(8, packed.Length);
            // The second run is read from position 8. The test expects Item1 to be 11, the byte
            // count of that run, since both runs together make the 19 bytes checked below.
            var unpacked = StorageInfo.UnCompress(packed.Concat(StorageInfo.Compress(second)).ToArray(), 8);
            Assert.Equal(11, unpacked.Item1);
            Assert.Equal(new ulong[] { 5000000000, 9, 1 }, new[] { unpacked.Item2.Offset, unpacked.Item2.Start, unpacked.Item2.Size });

            var file = new DiskFile { Storage = new List<StorageInfo> { first, second } };
            Assert.Equal(19, file.FileStoragesData.Length);
            // Each run reads back as an offset, start and size triple, in list order.
            Assert.Equal(new ulong[] { 5, 300, 70000, 5000000000, 9, 1 }, StorageInfo.ParseStoragesData(file.FileStoragesData).SelectMany(run => run));
            // After a protobuf round trip, Storage and its packed form are expected to agree.
            var decoded = Proto.RoundTrip(file);
            Assert.Equal(new ulong[] { 300, 9 }, decoded.Storage.Select(s => s.Start));
            Assert.Equal(file.FileStoragesData, decoded.FileStoragesData);

            // Normally the first run's Start, 300.
            Assert.Equal(300UL, StorageInfo.GetFirstStart(file, 0));
            file.ScanType = FileScanType.FILE_INFO_MP4_SCAN;
            // For an MP4 scan the test expects the second run's Start, 9, instead.
            Assert.Equal(9UL, StorageInfo.GetFirstStart(file, 0));
            Assert.Equal(0UL, StorageInfo.GetFirstStart(new DiskFile(), 0));
            Assert.Empty(StorageInfo.ParseStoragesData(null));
            // A null array gives an empty sequence, but an empty array gives null for the list
            // form.
            Assert.Null(StorageInfo.ParseStoragesDataToList(new byte[0]));
        }

        [Fact]
        public void DiskFolder_ReadsItsPathAndKeepsItsChildren()
        {
            var file = new DiskFile { FullPath = @"C:\Photos\b.jpg" };
            // Setting FullPath above is expected to store @"C:\Photos\" in the path store, and
            // file.ParentId is that folder's id.
            var folder = new DiskFolder { Id = file.ParentId, FileName = "Photos", Level = 2 };
            Assert.Equal(@"C:\Photos", folder.FullPath);
            Assert.Null(new DiskFolder { Id = int.MaxValue }.FullPath);
            // A type folder is expected to have no path even with a valid id.
            Assert.Null(new DiskFolder { Id = file.ParentId, IsTypeFolder = true }.FullPath);

            folder.AddFileIds(new[] { 4, 5 });
            // The test expects this direct Add not to show up in ChildFileIds, while AddFileIds
            // does.
            folder.ChildFileIds.Add(6);
            Assert.Equal(new[] { 4, 5 }, folder.ChildFileIds);
            Assert.Equal(2u, folder.ChildFileCount);
            Assert.True(folder.ChildFolderDic.TryAdd(7, new DiskFolder { Id = 7 }));

            // CreateChilds needs WPF's BindingOperations, which Mono lacks: the collection is set as it would.
            folder.Children = new ObservableCollection<DiskFolder>();
            DiskFolder a = new DiskFolder { Id = 1 }, b = new DiskFolder { Id = 2 }, c = new DiskFolder { Id = 3 };
            folder.AddChild(a);
            folder.AddChild(new[] { b, c });
            folder.InsertChild(0, new DiskFolder { Id = 9 });
            // [a] becomes [a,b,c], then [9,a,b,c] after the insert and [a,b,c,9] after the move.
            // Removing b leaves the ids 1, 3, 9.
            folder.MoveChild(0, 3);
            folder.RemoveChild(b);
            Assert.Equal(new[] { 1, 3, 9 }, folder.Children.Select(f => f.Id));

            var copy = folder.Copy();
            // The copy keeps id, name, level and path but gets no Children and a file count of 0.
            Assert.Equal(new object[] { folder.Id, "Photos", (ushort)2, @"C:\Photos" }, new object[] { copy.Id, copy.FileName, copy.Level, copy.FullPath });
            Assert.Null(copy.Children);
            Assert.Equal(0u, copy.ChildFileCount);
        }

        [Fact]
        public void DiskPartition_TellsDeepScanOnlyAndCopies()
        {
            var ntfs = new DiskPartition { EnumSystemType = (int)FileSystemType.FILESYSTEM_NTFS, MountPoint = "C:", TotalSize = 8, IsLostPartition = true, LostIndex = 2 };
            // A lost NTFS partition is not deep-scan-only, but a lost one with no file system set
            // is, and so is any APFS one.
            Assert.False(ntfs.OnlyDeepScan);
            Assert.Equal("NTFS", ntfs.PartitionFileType);
            Assert.True(new DiskPartition { IsLostPartition = true }.OnlyDeepScan);
            Assert.True(new DiskPartition { EnumSystemType = (int)FileSystemType.FILESYSTEM_APFS }.OnlyDeepScan);

            var copy = ntfs.Copy();
            Assert.NotSame(ntfs, copy);
            Assert.Equal(new object[] { FileSystemType.FILESYSTEM_NTFS, "C:", 8UL, true, (byte)2 }, new object[] { copy.SystemType, copy.MountPoint, copy.TotalSize, copy.IsLostPartition, copy.LostIndex });
        }

        [Fact]
        public void PropertyChanged_IsRaisedOnARealChangeOnly()
        {
            var partition = new DiskPartition();
            var names = new List<string>();
            partition.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            // Assigning the default value 0 raises nothing. Setting IsSelected to true twice
            // raises once.
            partition.TotalSize = 0;
            partition.TotalSize = 5;
            partition.IsSelected = true;
            partition.IsSelected = true;
            Assert.Equal(new[] { "TotalSize", "IsSelected" }, names);

            var file = new DiskFile();
            // The handler throws, so any change event from setting the default null would fail the
            // test.
            file.PropertyChanged += (s, e) => throw new InvalidOperationException();
            file.IsChecked = null;
            Assert.Null(file.IsChecked);

            var wrapper = new DiskBaseWrapper();
            names.Clear();
            wrapper.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            // IsVisiable keeps the value but raises no notification.
            wrapper.IsVisiable = true;
            wrapper.IsSearchSelected = true;
            Assert.True(wrapper.IsVisiable);
            Assert.Equal(new[] { "IsSearchSelected" }, names);
        }

        [Fact]
        public void ExtFileRecords_AvgSize()
        {
            // A count of 0 gives 0 instead of dividing by zero. 10 / 3 rounds down to 3.
            Assert.Equal(0UL, new ExtFileRecords { TotolSize = 10 }.AvgSize);
            Assert.Equal(3UL, new ExtFileRecords { FileCount = 3, TotolSize = 10 }.AvgSize);
        }
    }
}
