/*
 * Builds a device-list message and a file-list message in memory with protobuf-net, runs each
 * through the library's parse extensions and prints what comes back. Encode turns any contract
 * into the bytes the parsers take, and Volume fills one partition record. The device bytes go to
 * ParseDeviceInfo, which also hands back the TRIM state. The file bytes go to ParseBufferSync,
 * which fills the shared store in DataParseHelper. The filter counts and FileDic are read only
 * after that call, because both read from that store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DataRecoveryParser;
using DataRecoveryParser.Helper;
using DataRecoveryParser.Helper.Filter;
using DataRecoveryParser.Models;
using ProtoBuf;

namespace Example
{
    /// <summary>
    /// Makes up the messages that the native recovery engine sends and parses them as its caller does.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// 1048576 bytes. Sizes below are written as multiples of it, e.g. 2048 * MB is 2147483648,
        /// and the printout divides by it again.
        /// </summary>
        private const ulong MB = 1024 * 1024;

        /// <summary>
        /// Gives protobuf-net's encoding of the message as a byte array, the form every parse
        /// extension takes.
        /// </summary>
        private static byte[] Encode<T>(T message)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, message);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// DeviceId is built from the index, so index 3 gives "disk0-part3". FreeSize is half of
        /// size and the volume type is SP_EXIST. Enum values are stored through their int fields,
        /// hence the casts.
        /// </summary>
        private static DiskPartition Volume(int index, string mountPoint, FileSystemType fileSystem, ulong size, bool lost = false)
        {
            return new DiskPartition
            {
                DeviceId = "disk0-part" + index, PartitionIndex = index, MountPoint = mountPoint, EnumSystemType = (int)fileSystem,
                TotalSize = size, FreeSize = size / 2, IsLostPartition = lost, EnumVoumeType = (int)VolumeType.SP_EXIST
            };
        }

        public static void Main()
        {
            // One 4096 MB disk with four volumes: two mounted, one lost with no mount point, and
            // one unmounted FAT32 volume. SystemTrimStatus 1 is the value the parser tests expect
            // to come back as TRIM on.
            var devices = Encode(new DiskWrapper
            {
                Disks = new List<Disk> { new Disk { Index = 0, Name = "Disk 0", TotalSize = 4096 * MB } },
                Volumes = new List<DiskPartition>
                {
                    Volume(1, "C:", FileSystemType.FILESYSTEM_NTFS, 2048 * MB),
                    Volume(2, "D:", FileSystemType.FILESYSTEM_EXFAT, 1024 * MB),
                    Volume(3, null, FileSystemType.FILESYSTEM_UNKNOWN, 512 * MB, lost: true),
                    Volume(4, null, FileSystemType.FILESYSTEM_FAT32, 256 * MB),
                },
                SystemTrimStatus = 1
            });
            // Item2 of the returned tuple is read as the flat volume list. The parser tests expect
            // lost and unmounted volumes in it to carry generated mount points such as
            // "LostPartition-1:".
            var deviceInfo = devices.ParseDeviceInfo(out var enableTRIM);
            foreach (var volume in deviceInfo.Item2)
            {
                // Integer division, so a size below 1 MB prints as 0 MB.
                Console.WriteLine($"{volume.MountPoint} {volume.PartitionType} {volume.TotalSize / MB} MB");
            }
            Console.WriteLine($"TRIM: {enableTRIM}");

            // Five recovered files. Only beach.jpg and report.docx are marked as still existing,
            // which feeds the status filter.
            var files = Encode(new DiskDataWrapper
            {
                File_list = new List<DiskFile>
                {
                    new DiskFile { TempFullPath = @"C:\Users\me\Pictures\beach.jpg", Size = 3 * MB, IsExist = true },
                    new DiskFile { TempFullPath = @"C:\Users\me\Pictures\cat.png", Size = 200 * 1024 },
                    new DiskFile { TempFullPath = @"C:\Users\me\Videos\trip.mp4", Size = 700 * MB },
                    new DiskFile { TempFullPath = @"C:\Users\me\Documents\report.docx", Size = 40 * 1024, IsExist = true },
                    new DiskFile { TempFullPath = @"C:\Users\me\Music\song.mp3", Size = 6 * MB },
                }
            });
            // The store tests read the store right after this call returns, so the files are
            // counted by the next line.
            files.ParseBufferSync();
            // The first entry counts every file. The others count files per type group.
            foreach (var filter in FilterConverter.GetFileTypeFilter())
            {
                Console.WriteLine($"type {filter.Name}: {filter.Count}");
            }
            foreach (var filter in FilterConverter.GetFileSizeFilter())
            {
                Console.WriteLine($"size {filter.Name}: {filter.Count}");
            }
            // AddFiles numbers files from 1 with an atomic counter. Id 1 is therefore the first
            // file stored in this process, here beach.jpg.
            Console.WriteLine($"file 1: {DataParseHelper.FileDic[1].FullPath}");
        }
    }
}
