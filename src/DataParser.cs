/*
 * Extension methods that turn byte buffers into model objects through the Deserialize helper.
 * ParseDeviceInfo is the main path: it decodes a DiskWrapper and filters its volumes by type, file
 * system, size and offset. It then splits the remaining volumes into internal and external lists,
 * numbering lost and unmounted volumes with shared running counters, and attaches each volume to
 * its disk. The partition objects are changed in place, so the same instances appear in every
 * returned list and in each disk's Children. The other methods either decode one model type or
 * pass the buffer to DataParseHelper to be queued or parsed at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DataRecoveryParser.Helper;
using DataRecoveryParser.Models;

namespace DataRecoveryParser
{
    public static class DataParser
    {
        /// <summary>
        /// Returns, in order: the disks that kept at least one volume, every kept volume, the
        /// internal list and the external list. Returns null, with enableTRIM false, when the
        /// buffer, the decoded wrapper or either of its lists is null. enableTRIM is true only when
        /// SystemTrimStatus equals 1.
        /// </summary>
        public static Tuple<List<Disk>, List<DiskPartition>, List<DiskPartition>, List<DiskPartition>> ParseDeviceInfo(this byte[] buffer, out bool enableTRIM)
        {
            enableTRIM = false;
            if (buffer == null)
            {
                return null;
            }
            // Both counters are shared by the internal and external passes. Two internal lost
            // volumes and one external lost volume therefore become LostPartition-1:,
            // LostPartition-2: and LostPartition-3:.
            byte lostIndex = 1;
            byte unmountIndex = 1;
            var wr = buffer.Deserialize<DiskWrapper>();
            if (wr == null || wr.Disks == null || wr.Volumes == null)
            {
                return null;
            }
            enableTRIM = wr.SystemTrimStatus == 1;
            var keptVolumes = new List<DiskPartition>();
            foreach(var dev in wr.Volumes)
            {
                // WRE volumes with an HFS, APFS, ext2, ext3 or ext4 file system are kept before
                // any other check runs, so the later rule that drops WRE volumes never reaches
                // them.
                if ((dev.VoumeType == VolumeType.SP_WRE)
                    && (dev.SystemType == FileSystemType.FILESYSTEM_HFS
                    || dev.SystemType == FileSystemType.FILESYSTEM_APFS
                    || dev.SystemType == FileSystemType.FILESYSTEM_EXT2
                    || dev.SystemType == FileSystemType.FILESYSTEM_EXT3
                    || dev.SystemType == FileSystemType.FILESYSTEM_EXT4))
                {
                    keptVolumes.Add(dev);
                    continue;
                }
                // Drops volumes with a blank DeviceId, and volumes with a negative DiskIndex and
                // zero size.
                if (string.IsNullOrWhiteSpace(dev.DeviceId)
                    || (string.IsNullOrWhiteSpace(dev.DeviceId) && dev.TotalSize == 0)
                    || (dev.DiskIndex < 0 && dev.TotalSize == 0))
                {
                    continue;
                }
                if (dev.VoumeType == VolumeType.SP_OEM
                    || dev.VoumeType == VolumeType.SP_WRE
                    || dev.VoumeType == VolumeType.SP_MSR)
                {
                    continue;
                }
                // An SP_ESP volume survives only when it is external and has a non-blank mount
                // point.
                if (dev.VoumeType == VolumeType.SP_ESP
                    && (!dev.IsExternal || (dev.IsExternal && string.IsNullOrWhiteSpace(dev.MountPoint))))
                {
                    continue;
                }
                // Drops volumes under 400 MiB whose used space (TotalSize minus FreeSize) is from
                // 25 to 30 MiB inclusive. For example, 300 MiB total with 272 MiB free leaves 28
                // MiB used, so the volume is dropped.
                if (dev.TotalSize < Math.Pow(1024, 2) * 400
                    && (dev.TotalSize - dev.FreeSize >= Math.Pow(1024, 2) * 25 && dev.TotalSize - dev.FreeSize <= Math.Pow(1024, 2) * 30))
                {
                    continue;
                }
                // Unknown-file-system volumes under 16 MiB are dropped unless they are flagged
                // lost.
                if (dev.SystemType == FileSystemType.FILESYSTEM_UNKNOWN
                    && !dev.IsLostPartition
                    && dev.TotalSize < Math.Pow(1024, 2) * 16)
                {
                    continue;
                }
                // Unknown or lost volumes survive only if they start below 128 MiB and exceed 128
                // MiB, or start at or above 128 MiB and exceed 100 MiB.
                if ((dev.SystemType == FileSystemType.FILESYSTEM_UNKNOWN || dev.IsLostPartition)
                    && !(dev.DiskOffset < Math.Pow(1024, 2) * 128 && dev.TotalSize > Math.Pow(1024, 2) * 128)
                    && !(dev.DiskOffset >= Math.Pow(1024, 2) * 128 && dev.TotalSize > Math.Pow(1024, 2) * 100))
                {
                    continue;
                }
                if (dev.IsLostPartition
                    && dev.TotalSize < Math.Pow(1024, 2) * 100)
                {
                    continue;
                }
                keptVolumes.Add(dev);
            }
            // The filtered list replaces wr.Volumes, so everything below, including each disk's
            // Children and the second tuple item, sees only the volumes that were kept.
            wr.Volumes = keptVolumes;

            // Sorting puts non-lost volumes first, then system partitions, then mount point order.
            // The Select assigns types and lost numbers in that sorted order, and ToList runs it
            // at once, so internal lost numbering finishes before the external pass starts.
            var systemVolumes = wr.Volumes.Where(p => !p.IsExternal
            && (!string.IsNullOrWhiteSpace(p.MountPoint) || p.IsLostPartition))
                .OrderBy(p => p.IsLostPartition)
                .ThenByDescending(p => p.IsSystemPartition)
                .ThenBy(p => p.MountPoint)
                .Select(p =>
            {
                // The system check comes first, so a system partition keeps its name and mount
                // point and gets no LostIndex even when it is also flagged lost.
                if (p.IsSystemPartition)
                {
                    p.PartitionType = DiskPartitionType.System;
                    return p;
                }
                if (p.IsLostPartition)
                {
                    p.PartitionType = DiskPartitionType.LocalLost;
                    p.Name = string.Empty;
                    p.LostIndex = lostIndex++;
                    p.MountPoint = string.Format("LostPartition-{0}:", p.LostIndex);

                }
                else
                {
                    p.PartitionType = p.SystemType == FileSystemType.FILESYSTEM_UNKNOWN ?
                          DiskPartitionType.LocalUnknow
                          : DiskPartitionType.Local;
                }
                return p;
            }).ToList();

            // This query is deferred: it runs only when AddRange enumerates it, after the mounted
            // projection above. Unmounted volumes are numbered system first, then by disk index,
            // then by partition index, starting at UnmountedPartition-1:.
            var systemUnmounts = wr.Volumes.Where(p => !p.IsExternal && string.IsNullOrWhiteSpace(p.MountPoint)
            && !p.IsLostPartition).OrderByDescending(p => p.IsSystemPartition)
            .ThenBy(p => p.DiskIndex)
            .ThenBy(p => p.PartitionIndex).Select(p =>
            {
                p.PartitionType = DiskPartitionType.LocalUnknow;
                // A whitespace-only name becomes empty; any other name is kept as it is, without
                // trimming.
                p.Name = (string.IsNullOrWhiteSpace(p.Name) ? string.Empty : p.Name);
                p.UnmountedIndex = unmountIndex++;
                p.MountPoint = string.Format("UnmountedPartition-{0}:", p.UnmountedIndex);
                p.IsUnmountedPartition = true;
                return p;
            });

            systemVolumes?.AddRange(systemUnmounts);

            // Same split and ordering for external volumes. lostIndex continues from the internal
            // count instead of restarting at 1.
            var externalVolumes = wr.Volumes.Where(p => p.IsExternal && (!string.IsNullOrWhiteSpace(p.MountPoint) || p.IsLostPartition))
                .OrderBy(p => p.IsLostPartition)
                .ThenByDescending(p => p.IsSystemPartition)
                .ThenBy(p => p.MountPoint)
                .Select(p =>
                {
                    if (p.IsLostPartition)
                    {
                        p.PartitionType = DiskPartitionType.ExternalLost;
                        p.Name = string.Empty;
                        p.LostIndex = lostIndex++;
                        p.MountPoint = string.Format("LostPartition-{0}:", p.LostIndex);
                    }
                    else
                    {
                        // The camera check takes precedence, so a camera volume with an unknown
                        // file system is still typed Camera.
                        p.PartitionType = p.DiskDeviceType == DiskDeviceType.DEV_CAMERA
                                        ? DiskPartitionType.Camera
                                        : (p.SystemType == FileSystemType.FILESYSTEM_UNKNOWN
                                        ? DiskPartitionType.ExternalUnknow : DiskPartitionType.External);
                    }
                    return p;
                }

            ).ToList();

            // unmountIndex continues after the internal unmounted volumes, which were numbered
            // when the internal AddRange ran.
            var externalUnmounts = wr.Volumes.Where(p => p.IsExternal && string.IsNullOrWhiteSpace(p.MountPoint) && !p.IsLostPartition)
                .OrderByDescending(p => p.IsSystemPartition)
                .ThenBy(p => p.DiskIndex).ThenBy(p => p.PartitionIndex)
                .Select(p =>
            {
                p.PartitionType =p.DiskDeviceType == DiskDeviceType.DEV_CAMERA? DiskPartitionType.Camera : ( p.SystemType == FileSystemType.FILESYSTEM_UNKNOWN ? DiskPartitionType.ExternalUnknow
                    : DiskPartitionType.External);
                p.Name = (string.IsNullOrWhiteSpace(p.Name) ? string.Empty : p.Name);
                p.UnmountedIndex = unmountIndex++;
                p.MountPoint = string.Format("UnmountedPartition-{0}:", p.UnmountedIndex);
                p.IsUnmountedPartition = true;
                return p;
            });

            externalVolumes?.AddRange(externalUnmounts);

            // Each disk gets the kept volumes whose DiskIndex matches its Index, system first and
            // then by PartitionIndex. These are the same objects already renamed above. A volume
            // whose DiskIndex matches no disk stays in the flat and split lists but appears under
            // no disk.
            foreach (var child in wr.Disks)
            {
                child.Name = string.IsNullOrWhiteSpace(child.Name) ? string.Empty : child.Name.Trim();
                child.Children = wr.Volumes.Where(p => p.DiskIndex == child.Index)
                    .OrderByDescending(p => p.IsSystemPartition)
                    .ThenBy(p => p.PartitionIndex).ToList();
            }
            // Disks left without children are excluded from the first item.
            return Tuple.Create(wr.Disks.Where(p => p.Children != null && p.Children.Count > 0).ToList(), wr.Volumes, systemVolumes, externalVolumes);
        }


        /// <summary>
        /// A null buffer is ignored. Otherwise the buffer goes to DataParseHelper's queue and the
        /// method returns without a result.
        /// </summary>
        public static void ParseBufferAsync(this byte[] buffer)
        {
            if (buffer == null)
            {
                return;
            }
            DataParseHelper.AddBufferToQueue(buffer);
        }

        /// <summary>
        /// Like ParseBufferAsync, but passes the buffer straight to DataParseHelper.ParseBuffer
        /// instead of queueing it.
        /// </summary>
        public static void ParseBufferSync(this byte[] buffer)
        {
            if (buffer == null)
            {
                return;
            }
            DataParseHelper.ParseBuffer(buffer);
        }

        /// <summary>
        /// These one-line parsers return Deserialize's result unchanged and do not have the
        /// null-buffer guard used by the ParseBuffer methods.
        /// </summary>
        public static DiskPartition ParsePartition(this byte[] buffer)
        {
            return buffer.Deserialize<DiskPartition>();
        }

        public static ProgressInfo ParseProgress(this byte[] buffer)
        {
            return buffer.Deserialize<ProgressInfo>();
        }

        public static ScanResult ParseScanResult(this byte[] buffer)
        {
            return buffer.Deserialize<ScanResult>();
        }

        public static SmallMemoryInfo ParseSmallMemoryInfo(this byte[] buffer)
        {
            return buffer.Deserialize<SmallMemoryInfo>();
        }

        public static CloudInfo ParseCloudInfo(this byte[] buffer)
        {
            return buffer.Deserialize<CloudInfo>();
        }

        /// <summary>
        /// Returns null when the decoded wrapper or its volume list is null. Otherwise it returns a
        /// new list sorted by VolumeIndex ascending, and the wrapper's Common part is discarded.
        /// </summary>
        public static List<NASVoume> ParseNASVoume(this byte[] buffer)
        {
            var wr = buffer.Deserialize<NASVoumeWrapper>();
            if (wr == null)
            {
                return null;
            }
            var list = wr.Volumes;
            if (list == null)
            {
                return null;
            }
            return list.OrderBy(p => p.VolumeIndex).ToList();
        }

        public static NASCommon ParseNASCommon(this byte[] buffer)
        {
            return buffer.Deserialize<NASCommon>();
        }

        /// <summary>
        /// Puts the files into the store as ParseBuffer does and returns the status; null when the
        /// bytes don't decode.
        /// </summary>
        public static NASCommon ParseNASFiles(this byte[] buffer)
        {
            var wr = buffer.Deserialize<NASDiskDataWrapper>();
            if (wr == null)
            {
                return null;
            }
            DataParseHelper.AddFiles(wr.File_list);
            return wr.Common;
        }
    }
}
