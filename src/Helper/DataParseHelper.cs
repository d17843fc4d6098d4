/*
 * Holds every parsed file in process-wide static stores and keeps folder paths as small integer
 * ids. A buffer is decoded into a DiskDataWrapper and its file list goes to AddFiles, either
 * directly through ParseBuffer or through a queue drained by one background thread that starts on
 * the first queued buffer. AddFiles gives each file a new id, moves TempFullPath into FullPath,
 * sets its FolderType from the extension table and its FilterKey, then registers it in FileDic and
 * under that key in FilterKeyFileDic. Folder ids are 1-based positions in _folderPaths, with
 * _folderIds mapping back. _pathLock keeps the two in step.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using DataRecoveryParser.Helper.Filter;
using DataRecoveryParser.Models;

namespace DataRecoveryParser.Helper
{
    /// <summary>
    /// The store of parsed files and of their folder paths, shared by the background worker and the UI.
    /// </summary>
    public static class DataParseHelper
    {
        /// <summary>
        /// Makes the check-then-create of a key's id bag atomic, so two threads adding files with
        /// the same FilterKey share one bag instead of one bag being lost.
        /// </summary>
        private static readonly object _fileLock = new object();
        /// <summary>
        /// Guards _folderIds and _folderPaths together, so an id always equals the list position of
        /// its folder plus one.
        /// </summary>
        private static readonly object _pathLock = new object();
        /// <summary>
        /// Makes the null check and the creation of the worker one step, so at most one worker
        /// thread is started.
        /// </summary>
        private static readonly object _queueLock = new object();
        /// <summary>
        /// Folder text including its trailing separator, e.g. @"C:\store\", mapped to its id. The
        /// key match is exact, so "C:/x/" and @"C:\x\" get different ids.
        /// </summary>
        private static readonly Dictionary<string, int> _folderIds = new Dictionary<string, int>();
        private static readonly List<string> _folderPaths = new List<string>();
        /// <summary>
        /// Unbounded. Nothing here marks it complete, so the worker keeps waiting for more buffers
        /// for the life of the process.
        /// </summary>
        private static readonly BlockingCollection<byte[]> _bufferQueue = new BlockingCollection<byte[]>();
        private static Thread _worker;
        /// <summary>
        /// Starts at 0 and is raised with Interlocked.Increment, so the first file gets id 1 and no
        /// two files share an id.
        /// </summary>
        private static int _lastFileId;
        /// <summary>
        /// Read through Interlocked.Read, so the 64-bit value is never read half-written on a
        /// 32-bit process.
        /// </summary>
        private static long _scanTotalFileCount;

        /// <summary>
        /// Keys are lowercase extension names without a dot, and the dictionary uses the default
        /// case-sensitive comparer. The extension looked up must already be in that form.
        /// </summary>
        private static readonly Dictionary<string, FolderType> _folderTypes = CreateFolderTypes();

        /// <summary>
        /// Every parsed file by its Id.
        /// </summary>
        public static SafeDictionary<int, DiskFile> FileDic { get; } = new SafeDictionary<int, DiskFile>();

        /// <summary>
        /// File ids by DiskFile.FilterKey.
        /// </summary>
        public static SafeDictionary<int, ConcurrentBag<int>> FilterKeyFileDic { get; } = new SafeDictionary<int, ConcurrentBag<int>>();

        public static long ScanTotalFileCount => Interlocked.Read(ref _scanTotalFileCount);

        /// <summary>
        /// Deserialize gives null for null or undecodable bytes, and the ?. then passes a null
        /// list, which AddFiles ignores.
        /// </summary>
        public static void ParseBuffer(byte[] buffer)
        {
            AddFiles(buffer.Deserialize<DiskDataWrapper>()?.File_list);
        }

        /// <summary>
        /// Queues the buffer; one background worker parses the queue in arrival order.
        /// </summary>
        public static void AddBufferToQueue(byte[] buffer)
        {
            lock (_queueLock)
            {
                if (_worker == null)
                {
                    // The thread is marked as background, so it does not keep the process alive.
                    _worker = new Thread(() =>
                    {
                        // Blocks while the queue is empty and takes buffers in the order they were
                        // added. With one consumer, files are stored in arrival order.
                        foreach (var item in _bufferQueue.GetConsumingEnumerable())
                        {
                            // A buffer that throws while being parsed is dropped, so the loop goes
                            // on with the next one.
                            try
                            {
                                ParseBuffer(item);
                            }
                            catch { }
                        }
                    }) { IsBackground = true };
                    _worker.Start();
                }
            }
            // Added outside the lock, since BlockingCollection is thread-safe. The worker already
            // exists by this point.
            _bufferQueue.Add(buffer);
        }

        internal static void AddFiles(List<DiskFile> files)
        {
            if (files == null)
            {
                return;
            }
            foreach (var file in files)
            {
                // Each file gets a new id even if an equal file was stored before.
                file.Id = Interlocked.Increment(ref _lastFileId);
                file.FullPath = file.TempFullPath;
                // TempFullPath is cleared once it has been moved, and the store tests expect it to
                // be null afterwards.
                file.TempFullPath = null;
                file.FolderType = GetFolderType(file.Extension);
                // Computed after FolderType is set. The store tests expect the file-type bits of
                // the key to match the extension's group.
                file.FilterKey = file.GetFilterKey();
                // Ids are unique, so this never replaces another file.
                FileDic[file.Id] = file;
                lock (_fileLock)
                {
                    if (!FilterKeyFileDic.TryGetValue(file.FilterKey, out var ids))
                    {
                        ids = new ConcurrentBag<int>();
                        FilterKeyFileDic.TryAdd(file.FilterKey, ids);
                    }
                    ids.Add(file.Id);
                }
                // Counted only after the file is in both dictionaries, so code that waits on this
                // count, as the queue test does, sees complete entries.
                Interlocked.Increment(ref _scanTotalFileCount);
            }
        }

        /// <summary>
        /// Keeps the folder part in the path store, sets file.ParentId to its id and hands back the name.
        /// </summary>
        public static void SavePathToDic(string fullPath, DiskFile file, out string fileName)
        {
            file.ParentId = SaveSourcePathToDic(fullPath, out fileName);
        }

        /// <summary>
        /// The file argument is not used; the path comes from the name and the folder id alone.
        /// </summary>
        public static string UnCompressPath(DiskFile file, string fileName, int parentId)
        {
            return UnCompressSourcePath(fileName, parentId);
        }

        /// <summary>
        /// The folder's path without its trailing separator; null for an unknown id.
        /// </summary>
        public static string UnCompressPath(int id)
        {
            var folder = GetFolderPath(id);
            // Drops the trailing separator, so @"C:\Photos\" becomes @"C:\Photos". Math.Max keeps
            // the empty folder of a path without separators at "" instead of throwing.
            return folder?.Substring(0, Math.Max(0, folder.Length - 1));
        }

        /// <summary>
        /// Returns the id of the folder part (the same folder, the same id) and hands back the name; 0 for null.
        /// </summary>
        public static int SaveSourcePathToDic(string path, out string name)
        {
            name = null;
            if (path == null)
            {
                return 0;
            }
            // Index just after the last separator. For @"C:\store\a.JPG" the last '\' is at 8, so
            // name is "a.JPG" and folder is @"C:\store\". Without a separator the index is 0,
            // folder is "" and name is the whole path.
            var split = path.LastIndexOfAny(new[] { '\\', '/' }) + 1;
            name = path.Substring(split);
            var folder = path.Substring(0, split);
            lock (_pathLock)
            {
                if (!_folderIds.TryGetValue(folder, out var id))
                {
                    _folderPaths.Add(folder);
                    // Ids count from 1, leaving 0 for a null path.
                    id = _folderPaths.Count;
                    _folderIds.Add(folder, id);
                }
                return id;
            }
        }

        public static string UnCompressSourcePath(string name, int index)
        {
            var folder = GetFolderPath(index);
            // Null when either part is missing; otherwise the stored folder, which keeps its
            // separator, is joined directly to the name.
            return name == null || folder == null ? null : folder + name;
        }

        /// <summary>
        /// Modify_time (Unix seconds) as a local time; null when it is missing or not above 0.
        /// </summary>
        public static DateTime? GetModifyDaysBeforeScan(DiskFile file)
        {
            var seconds = file?.Modify_time ?? 0;
            if (seconds <= 0)
            {
                return null;
            }
            // FromUnixTimeSeconds throws for seconds past the end of year 9999.
            return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
        }

        private static string GetFolderPath(int id)
        {
            lock (_pathLock)
            {
                // Ids outside 1 to Count, including 0, give null.
                return id > 0 && id <= _folderPaths.Count ? _folderPaths[id - 1] : null;
            }
        }

        private static FolderType GetFolderType(string extension)
        {
            if (string.IsNullOrEmpty(extension))
            {
                return FolderType.JNoExtension;
            }
            // Any extension that is not in the table counts as IOther.
            return _folderTypes.TryGetValue(extension, out var type) ? type : FolderType.IOther;
        }

        private static Dictionary<string, FolderType> CreateFolderTypes()
        {
            var table = new Dictionary<FolderType, string>
            {
                { FolderType.BPhoto, "jpg jpeg png gif bmp tif tiff heic webp psd cr2 nef arw dng ico" },
                { FolderType.CVideo, "mp4 mov avi mkv wmv flv m4v mpg mpeg 3gp mts webm rmvb" },
                { FolderType.Document, "doc docx xls xlsx ppt pptx pdf txt rtf csv" },
                { FolderType.DocumentEx, "odt ods odp wps et dps pages numbers key epub xps" },
                { FolderType.EAudio, "mp3 wav wma aac flac m4a ogg ape aiff amr mid" },
                { FolderType.FArchive, "zip rar 7z tar gz bz2 xz iso cab" },
                { FolderType.GMail, "eml msg pst ost mbox emlx" },
                { FolderType.HWebFile, "htm html mht xml js css php asp aspx jsp" },
            };
            var types = new Dictionary<string, FolderType>();
            foreach (var pair in table)
            {
                foreach (var extension in pair.Value.Split(' '))
                {
                    // The indexer is used, so an extension listed under two types takes the later
                    // one instead of throwing.
                    types[extension] = pair.Key;
                }
            }
            return types;
        }
    }
}
