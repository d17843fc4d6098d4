/*
 * Tests the byte-array parse extensions on engine messages built with Proto.Bytes. They cover
 * splitting a device list into disks and internal and external volumes, the rules for dropping
 * volumes, null results for missing or broken bytes, the single-message decoders, NAS volume
 * lists, and protobuf round trips of the command contracts.
 */
using System.Collections.Generic;
using System.Linq;
using DataRecoveryParser.Models;
using Xunit;

namespace DataRecoveryParser.Tests
{
    public class ParserTests
    {
        private const ulong MB = 1024 * 1024;

        /// <summary>
        /// DeviceId joins disk and partition index, so disk 1 partition 2 gives "dev12". Every
        /// volume starts as SP_EXIST.
        /// </summary>
        private static DiskPartition Volume(int disk, int index, string mount, FileSystemType fs, ulong size, bool external = false, bool lost = false)
        {
            return new DiskPartition
            {
                DeviceId = "dev" + disk + index, DiskIndex = disk, PartitionIndex = index, MountPoint = mount,
                EnumSystemType = (int)fs, TotalSize = size, IsExternal = external, IsLostPartition = lost,
                EnumVoumeType = (int)VolumeType.SP_EXIST
            };
        }

        private static byte[] DeviceList(int trim, params DiskPartition[] volumes)
        {
            return Proto.Bytes(new DiskWrapper
            {
                Disks = new List<Disk> { new Disk { Index = 0, Name = " Internal " }, new Disk { Index = 1, IsExternal = true }, new Disk { Index = 2 } },
                Volumes = volumes.ToList(),
                SystemTrimStatus = trim
            });
        }

        [Fact]
        public void ParseDeviceInfo_NamesLostAndUnmountedVolumesAndSplitsInternalFromExternal()
        {
            var system = Volume(0, 1, "C:", FileSystemType.FILESYSTEM_NTFS, 500 * MB);
            system.IsSystemPartition = true;
            var smallUsed = Volume(2, 1, "F:", FileSystemType.FILESYSTEM_NTFS, 300 * MB);
            // 300 MB with 272 MB free leaves 28 MB in use.
            smallUsed.FreeSize = 272 * MB;
            // Seven volumes go in. The test expects six back and disk 2 absent from the disks, so
            // the small-use F: volume on disk 2 is the one left out.
            var result = DeviceList(1,
                Volume(1, 1, "E:", FileSystemType.FILESYSTEM_FAT32, 900 * MB, external: true),
                Volume(0, 3, null, FileSystemType.FILESYSTEM_UNKNOWN, 200 * MB, lost: true),
                system,
                Volume(0, 2, "", FileSystemType.FILESYSTEM_NTFS, 1024 * MB),
                Volume(1, 2, null, FileSystemType.FILESYSTEM_EXFAT, 700 * MB, external: true),
                Volume(1, 3, null, FileSystemType.FILESYSTEM_UNKNOWN, 300 * MB, external: true, lost: true),
                smallUsed)
                .ParseDeviceInfo(out var trim);

            // SystemTrimStatus 1 is expected to read as TRIM on.
            Assert.True(trim);
            Assert.Equal(new[] { 0, 1 }, result.Item1.Select(d => d.Index));
            Assert.Equal("Internal", result.Item1[0].Name);
            // Disk 0's volumes are expected in PartitionIndex order, whatever their order in the
            // message.
            Assert.Equal(new[] { 1, 2, 3 }, result.Item1[0].Children.Select(p => p.PartitionIndex));
            Assert.Equal(6, result.Item2.Count);
            // The "" mount point counts as unmounted just like null. Numbers run on per kind
            // across the whole list, so the internal lost volume gets 1 and the external one gets
            // 2.
            Assert.Equal(new[] { "C:", "LostPartition-1:", "UnmountedPartition-1:" }, result.Item3.Select(p => p.MountPoint));
            Assert.Equal(new[] { DiskPartitionType.System, DiskPartitionType.LocalLost, DiskPartitionType.LocalUnknow }, result.Item3.Select(p => p.PartitionType).ToArray());
            Assert.Equal(new[] { "E:", "LostPartition-2:", "UnmountedPartition-2:" }, result.Item4.Select(p => p.MountPoint));
            // The unmounted external exFAT volume stays External in type; only the
            // IsUnmountedPartition flag marks it.
            Assert.Equal(new[] { DiskPartitionType.External, DiskPartitionType.ExternalLost, DiskPartitionType.External }, result.Item4.Select(p => p.PartitionType).ToArray());
            Assert.True(result.Item4[2].IsUnmountedPartition);
            // The same object sits in the internal list and in the disk's children, so changes to
            // one show in the other.
            Assert.Same(result.Item3[1], result.Item1[0].Children[2]);
        }

        [Fact]
        public void ParseDeviceInfo_DropsVolumesByItsRules()
        {
            var noDevice = Volume(0, 1, "G:", FileSystemType.FILESYSTEM_NTFS, 900 * MB);
            noDevice.DeviceId = " ";
            var msr = Volume(0, 2, "H:", FileSystemType.FILESYSTEM_NTFS, 900 * MB);
            msr.EnumVoumeType = (int)VolumeType.SP_MSR;
            var internalEsp = Volume(0, 3, "S:", FileSystemType.FILESYSTEM_FAT32, 900 * MB);
            internalEsp.EnumVoumeType = (int)VolumeType.SP_ESP;
            var externalEsp = Volume(1, 1, "T:", FileSystemType.FILESYSTEM_FAT32, 900 * MB, external: true);
            externalEsp.EnumVoumeType = (int)VolumeType.SP_ESP;
            var recoveryHfs = Volume(0, 4, "", FileSystemType.FILESYSTEM_HFS, 0);
            recoveryHfs.EnumVoumeType = (int)VolumeType.SP_WRE;
            recoveryHfs.DeviceId = null;
            var recoveryNtfs = Volume(0, 5, "R:", FileSystemType.FILESYSTEM_NTFS, 900 * MB);
            recoveryNtfs.EnumVoumeType = (int)VolumeType.SP_WRE;
            var lostAt128Kept = Volume(0, 9, null, FileSystemType.FILESYSTEM_UNKNOWN, 110 * MB, lost: true);
            lostAt128Kept.DiskOffset = 128 * MB;
            var lostAt128Dropped = Volume(0, 10, null, FileSystemType.FILESYSTEM_UNKNOWN, 90 * MB, lost: true);
            lostAt128Dropped.DiskOffset = 128 * MB;

            // Only three of the ten volumes are expected back. Blank DeviceId, MSR, internal ESP
            // and both recovery volumes are left out, and only one of the three lost volumes
            // stays.
            var result = DeviceList(2,
                noDevice, msr, internalEsp, externalEsp, recoveryHfs, recoveryNtfs,
                Volume(0, 7, "U:", FileSystemType.FILESYSTEM_UNKNOWN, 10 * MB),
                Volume(0, 8, null, FileSystemType.FILESYSTEM_UNKNOWN, 128 * MB, lost: true),
                lostAt128Kept, lostAt128Dropped)
                .ParseDeviceInfo(out var trim);

            // SystemTrimStatus 2 is expected to read as TRIM off.
            Assert.False(trim);
            // The external ESP is kept while the internal one is dropped. U:, mounted but with an
            // unknown file system, comes back renamed as unmounted.
            Assert.Equal(new[] { "T:", "UnmountedPartition-1:", "LostPartition-1:" }, result.Item2.Select(p => p.MountPoint));
        }

        [Fact]
        public void ParseDeviceInfo_GivesNullForMissingOrBrokenMessages()
        {
            Assert.Null(((byte[])null).ParseDeviceInfo(out var trim));
            Assert.Null(new byte[] { 0xFF, 0xFF, 0xFF }.ParseDeviceInfo(out trim));
            // A list with disks but no volumes is also expected to give null.
            Assert.Null(Proto.Bytes(new DiskWrapper { Disks = new List<Disk> { new Disk() }, SystemTrimStatus = 1 }).ParseDeviceInfo(out trim));
            // The out value is false after each null result, even though the last message had
            // SystemTrimStatus 1.
            Assert.False(trim);
        }

        [Fact]
        public void SingleMessages_Decode()
        {
            // SystemType is expected to read the enum back from the stored int.
            var partition = Proto.Bytes(new DiskPartition { Uuid = "p", EnumSystemType = (int)FileSystemType.FILESYSTEM_CORE_STORAGE }).ParsePartition();
            Assert.Equal("p", partition.Uuid);
            Assert.Equal(FileSystemType.FILESYSTEM_CORE_STORAGE, partition.SystemType);
            var progress = Proto.Bytes(new ProgressInfo { Type = ProgressType.Progressing, Sub_type = ProgressSubType.TYPE_DEEP_SCAN, Progress = 3, Total = 9 }).ParseProgress();
            Assert.Equal(new object[] { ProgressType.Progressing, ProgressSubType.TYPE_DEEP_SCAN, 3, 9 }, new object[] { progress.Type, progress.Sub_type, progress.Progress, progress.Total });
            Assert.Equal(-7, Proto.Bytes(new ScanResult { Code = -7 }).ParseScanResult().Code);
            var memory = Proto.Bytes(new SmallMemoryInfo { FileCount = 4, TotalFileSize = 5000000000 }).ParseSmallMemoryInfo();
            Assert.Equal(5000000000UL, memory.TotalFileSize);
            Assert.Equal(new[] { 2, 5 }, Proto.Bytes(new CloudInfo { CloudItems = new List<CloudItem> { new CloudItem { CloudType = 2 }, new CloudItem { CloudType = 5 } } }).ParseCloudInfo().CloudItems.Select(c => c.CloudType));
            Assert.Equal(-3, Proto.Bytes(new NASCommon { Status = 1, Errcode = -3, Progress = 50 }).ParseNASCommon().Errcode);
            // Undecodable bytes give null instead of throwing.
            Assert.Null(new byte[] { 0xFF }.ParseProgress());
        }

        [Fact]
        public void ParseNASVoume_SortsByIndexAndGivesNullWithoutAList()
        {
            var volumes = Proto.Bytes(new NASVoumeWrapper
            {
                Common = new NASCommon { Status = 1 },
                Volumes = new List<NASVoume> { new NASVoume { VolumeIndex = 3, TotalSize = 10 }, new NASVoume { VolumeIndex = 1, EnumSystemType = (int)FileSystemType.FILESYSTEM_BTRFS } }
            }).ParseNASVoume();

            // Volumes come back in VolumeIndex order, with the mount point made from the index,
            // e.g. 1 becomes "1:".
            Assert.Equal(new[] { "1:", "3:" }, volumes.Select(v => v.MountPoint));
            Assert.Equal(FileSystemType.FILESYSTEM_BTRFS, volumes[0].SystemType);
            // A message with no volume list gives null, the same as null bytes.
            Assert.Null(Proto.Bytes(new NASVoumeWrapper { Common = new NASCommon { Status = 1 } }).ParseNASVoume());
            Assert.Null(((byte[])null).ParseNASVoume());
        }

        [Fact]
        public void EngineCommands_EncodeAndDecodeBack()
        {
            // Nested messages, lists and enum-backed ints are each expected to survive the round
            // trip.
            var scan = Proto.RoundTrip(new ScanParam
            {
                DiskIndex = 1, PartitionIndex = 2, ScanType = 1, ScanFolder = @"C:\a",
                DiskInfo = new Disk { Index = 1, EnumDiskType = (int)DiskType.SSD },
                PartitionInfo = new DiskPartition { MountPoint = "C:", TotalSize = 42 },
                ScanSearch = new ScanSearchParam { FileTypes = new List<string> { "jpg" }, FileMaxSize = 99 }
            });
            Assert.Equal(DiskType.SSD, scan.DiskInfo.DiskType);
            Assert.Equal(42UL, scan.PartitionInfo.TotalSize);
            Assert.Equal(new[] { "jpg" }, scan.ScanSearch.FileTypes);
            Assert.Equal(99UL, scan.ScanSearch.FileMaxSize);
            Assert.Equal("db", Proto.RoundTrip(new SpecialScanParam { Uuid = "u", ScanType = 2, DBFolder = "db" }).DBFolder);

            var command = Proto.RoundTrip(new NASCommand
            {
                Type = NASCommandType.Recovery,
                ServerInfo = new NASServerInfo { Port = 445, UserName = "user" },
                FileInfo = new RecoveryFileInfo { Dest = "out", Storage = new List<StorageInfo> { new StorageInfo { Start = 7 } } },
                Uuids = new List<string> { "a", "b" }
            });
            Assert.Equal(NASCommandType.Recovery, command.Type);
            Assert.Equal(445, command.ServerInfo.Port);
            Assert.Equal(7UL, command.FileInfo.Storage[0].Start);
            Assert.Equal(new[] { "a", "b" }, command.Uuids);
            // The raw int 261 is expected to read back as StopScan through Type.
            Assert.Equal(NASCommandType.StopScan, new NASCommand { EnumType = 261 }.Type);
        }
    }
}
