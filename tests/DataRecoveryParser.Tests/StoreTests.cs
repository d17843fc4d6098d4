/*
 * Tests the process-wide file store and the filter statics. They run one at a time in the "Store"
 * collection because they share that state. The store is never cleared, so each test works under
 * its own path prefix and compares counts as before-and-after deltas or filters results by prefix.
 * They cover synchronous and queued parsing, NAS file lists, filter counts over the store or the
 * search hits, picking files by filter key, the drop-down view models and SafeDictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataRecoveryParser.Helper;
using DataRecoveryParser.Helper.Filter;
using DataRecoveryParser.Models;
using DataRecoveryParser.Models.Filter;
using Xunit;

namespace DataRecoveryParser.Tests
{
    [Collection("Store")]
    public class StoreTests
    {
        private const ulong MB = 1024 * 1024;
        /// <summary>
        /// Read once when the class loads; the Sample dates are counted back from it.
        /// </summary>
        private static readonly long Now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        private static List<DiskFile> Parsed(string prefix)
        {
            // Ids rise in storage order, so this lists a prefix's files in the order they were
            // parsed.
            return DataParseHelper.FileDic.Values.Where(f => f.FullPath != null && f.FullPath.StartsWith(prefix)).OrderBy(f => f.Id).ToList();
        }

        private static async Task WaitUntil(Func<bool> condition)
        {
            // Polls up to 200 times, 50 ms apart, about 10 seconds. The final assert fails the
            // test if the condition never holds.
            for (var i = 0; i < 200 && !condition(); i++)
            {
                await Task.Delay(50);
            }
            Assert.True(condition());
        }

        private static int[] Delta(IEnumerable<FilterStatusBase> after, IEnumerable<FilterStatusBase> before)
        {
            // Pairs entries by position. Both lists must come in the same order, and Zip stops at
            // the shorter one.
            return after.Zip(before, (a, b) => a.Count - b.Count).ToArray();
        }

        private static byte[] Sample(string prefix)
        {
            // a.jpg is 100 B, existing, modified now, Camera "Canon". b.JPG is 5 MB, deleted, 10
            // days old, Camera "Nikon". c.mp3 is 20 MB, existing, with no time and tagged Artists.
            // d.zip is 600 MB, deleted, 40 days old.
            return Proto.FileList(
                Proto.File(prefix + "a.jpg", 100, true, Now, TagsType.Camera, "Canon"),
                Proto.File(prefix + "b.JPG", 5 * MB, false, Now - 10 * 86400, TagsType.Camera, "Nikon"),
                Proto.File(prefix + "c.mp3", 20 * MB, true, null, TagsType.Artists, "Band"),
                Proto.File(prefix + "d.zip", 600 * MB, false, Now - 40 * 86400));
        }

        [Fact]
        public void ParseBufferSync_StoresEveryFileWithItsPathsTypeAndKey()
        {
            var before = DataParseHelper.ScanTotalFileCount;
            var source = Proto.File(@"C:\store\a.JPG", 10);
            source.SourcePath = @"D:\origin\a.JPG";
            // Only the first file gets a SourcePath. The second has a dot in its folder but none
            // in its name.
            Proto.FileList(source, Proto.File(@"C:\store\dir.v2\noext", 10), Proto.File("C:/store/c.unknownext", 10), Proto.File(@"C:\store\d.docx", 10)).ParseBufferSync();

            var files = Parsed("C:").Where(f => f.FullPath.Contains("store")).ToList();
            // Four files in, so the count rises by exactly 4.
            Assert.Equal(before + 4, DataParseHelper.ScanTotalFileCount);
            Assert.Equal(new[] { @"C:\store\a.JPG", @"C:\store\dir.v2\noext", "C:/store/c.unknownext", @"C:\store\d.docx" }, files.Select(f => f.FullPath));
            // The upper-case .JPG still maps to BPhoto. The dot in "dir.v2" is before the last
            // separator, so noext gets JNoExtension. An extension not in the table gets IOther.
            Assert.Equal(new[] { FolderType.BPhoto, FolderType.JNoExtension, FolderType.IOther, FolderType.Document }, files.Select(f => f.FolderType).ToArray());
            Assert.Equal(@"D:\origin\a.JPG", files[0].SourcePath);
            Assert.Null(files[1].SourcePath);
            Assert.Null(files[0].TempFullPath);
            Assert.Equal("a.JPG", files[0].FileName);
            // a.JPG and d.docx share the folder @"C:\store\", so they share one ParentId.
            Assert.Equal(files[0].ParentId, files[3].ParentId);
            foreach (var file in files)
            {
                Assert.Same(file, DataParseHelper.FileDic[file.Id]);
                Assert.Equal(file.GetFilterKey(), file.FilterKey);
                Assert.Contains(file.Id, DataParseHelper.FilterKeyFileDic[file.FilterKey]);
            }
            // The file-type part of the key is expected in the bits under FilterFileType.All.
            Assert.Equal(FilterFileType.Photo, (FilterFileType)files[0].FilterKey & FilterFileType.All);

            new byte[] { 0xFF, 0xFF }.ParseBufferSync();
            ((byte[])null).ParseBufferSync();
            Proto.Bytes(new DiskDataWrapper { Uuid = "empty" }).ParseBufferSync();
            // Garbage, null and a wrapper with no list each add nothing.
            Assert.Equal(before + 4, DataParseHelper.ScanTotalFileCount);
        }

        [Fact]
        public async Task ParseBufferAsync_ParsesQueuedBuffersInOrder()
        {
            var before = DataParseHelper.ScanTotalFileCount;
            ((byte[])null).ParseBufferAsync();
            Proto.FileList(Proto.File("/queue/first.txt", 1), Proto.File("/queue/second.txt", 1)).ParseBufferAsync();
            Proto.FileList(Proto.File("/queue/third.txt", 1)).ParseBufferAsync();

            // Null is queued first and must not stop the worker from parsing the next two buffers.
            await WaitUntil(() => DataParseHelper.ScanTotalFileCount == before + 3);
            // One worker in queue order gives ids in the order the files were queued.
            Assert.Equal(new[] { "first.txt", "second.txt", "third.txt" }, Parsed("/queue/").Select(f => f.FileName));
        }

        [Fact]
        public void ParseNASFiles_StoresTheFilesAndReturnsTheStatus()
        {
            var before = DataParseHelper.ScanTotalFileCount;
            var status = Proto.Bytes(new NASDiskDataWrapper
            {
                Common = new NASCommon { Status = 2, Progress = 100 },
                Uuid = "nas",
                File_list = new List<DiskFile> { Proto.File("/volume1/nas/a.mp4", 10), Proto.File("/volume1/nas/b.pdf", 20) }
            }).ParseNASFiles();

            // The NAS status fields come back while the files go into the store.
            Assert.Equal(2, status.Status);
            Assert.Equal(100, status.Progress);
            Assert.Equal(before + 2, DataParseHelper.ScanTotalFileCount);
            Assert.Equal(new[] { FolderType.CVideo, FolderType.Document }, Parsed("/volume1/nas/").Select(f => f.FolderType).ToArray());
            // A wrapper with no file list still gives its status and stores nothing.
            Assert.Equal(1, Proto.Bytes(new NASDiskDataWrapper { Common = new NASCommon { Status = 1 } }).ParseNASFiles().Status);
            Assert.Null(new byte[] { 0xFF }.ParseNASFiles());
            Assert.Equal(before + 2, DataParseHelper.ScanTotalFileCount);
        }

        [Fact]
        public async Task FilterCounts_CountTheStoreOrTheSearchHits()
        {
            var types = FilterConverter.GetFileTypeFilter();
            var sizes = FilterConverter.GetFileSizeFilter();
            var statuses = FilterConverter.GetFileStatusFilter();
            var dates = FilterConverter.GetDateTimeFilter();
            var tags = FilterConverter.GetFileTagsFilter();
            Sample("/counts/").ParseBufferSync();

            // The first entry counts all four. The photo group gains 2 (a.jpg and b.JPG), and the
            // two 1s are c.mp3 and d.zip.
            Assert.Equal(new[] { 4, 2, 0, 0, 0, 1, 1, 0, 0, 0, 0 }, Delta(FilterConverter.GetFileTypeFilter(), types));
            // Each sample file falls into its own size bucket, and 600 MB lands in the last one.
            Assert.Equal(new[] { 4, 1, 1, 1, 0, 1 }, Delta(FilterConverter.GetFileSizeFilter(), sizes));
            // Entry 2 counts existing files (a and c) and entry 1 deleted ones (b and d). The 2000
            // existing files below fill entry 2.
            Assert.Equal(new[] { 4, 2, 2 }, Delta(FilterConverter.GetFileStatusFilter(), statuses));
            Assert.Equal(new[] { 4, 1, 0, 1, 2, 0 }, Delta(FilterConverter.GetDateTimeFilter(), dates));
            // Entry 2 is the camera group of a and b, whose children read "Canon" and "Nikon"
            // below.
            Assert.Equal(new[] { 4, 0, 2, 1, 1 }, Delta(FilterConverter.GetFileTagsFilter(), tags));

            // Search hits leave out c.mp3, so the counts below cover these three files instead of
            // the whole store.
            FilterConverter.UpdateSearchFileIds(Parsed("/counts/").Where(f => f.FileName != "c.mp3").Select(f => f.Id).ToList());
            try
            {
                var photo = FilterConverter.GetFileTypeFilter()[1];
                // a.jpg and b.JPG are grouped under one "jpg" child.
                Assert.Equal(new[] { "jpg:2" }, photo.Children.Select(c => c.Name + ":" + c.Count));
                // Against the earlier deltas, only the 20 MB bucket drops, to 0.
                Assert.Equal(new[] { 3, 1, 1, 0, 0, 1 }, FilterConverter.GetFileSizeFilter().Select(f => f.Count));
                Assert.Equal(new[] { 3, 0, 2, 0, 1 }, FilterConverter.GetFileTagsFilter().Select(f => f.Count));
                Assert.Equal(new[] { "Canon:1", "Nikon:1" }, FilterConverter.GetFileTagsFilter()[2].Children.Select(c => c.Name + ":" + c.Count));
                Assert.Equal(3, FilterConverter.GetDateTimeFilter()[0].Count);
            }
            finally
            {
                // Reset in finally, so later tests count the whole store again.
                FilterConverter.ResetSearchFileIds();
            }
            // Without search hits the first date entry counts every stored file.
            Assert.Equal(DataParseHelper.ScanTotalFileCount, FilterConverter.GetDateTimeFilter()[0].Count);

            // two drop-downs loading the search hits at once both count all of them
            Proto.FileList(Enumerable.Range(0, 2000).Select(i => Proto.File("/counts/many/" + i + ".txt", 1)).ToArray()).ParseBufferSync();
            var hits = Parsed("/counts/many/").Select(f => f.Id).ToList();
            try
            {
                // Each round sets the hits again, then counts on two dedicated threads at once.
                // Both must see all 2000 files: entry 1 holds the 1-byte files and entry 2 the
                // existing ones.
                for (var round = 0; round < 20; round++)
                {
                    FilterConverter.UpdateSearchFileIds(hits);
                    var sizeCount = Task.Factory.StartNew(() => FilterConverter.GetFileSizeFilter()[1].Count, TaskCreationOptions.LongRunning);
                    var statusCount = Task.Factory.StartNew(() => FilterConverter.GetFileStatusFilter()[2].Count, TaskCreationOptions.LongRunning);
                    Assert.Equal(new[] { 2000, 2000 }, await Task.WhenAll(sizeCount, statusCount));
                }
            }
            finally
            {
                FilterConverter.ResetSearchFileIds();
            }
        }

        [Fact]
        public void FilterChoice_GivesTheIdsOfTheMatchingFiles()
        {
            Sample("/choice/").ParseBufferSync();
            var ids = Parsed("/choice/").Select(f => f.Id).ToList();
            var condition = new FilterCondition();
            // A new condition has no filter until a file type is set.
            Assert.False(condition.HasFilter());
            condition.FileType = new List<FolderType> { FolderType.BPhoto, FolderType.EAudio }.GetFilterFileType();
            Assert.True(condition.HasFilter());

            List<int> Matching(FilterFileStatusType status, FilterFileSizeType size, FilterModifyTimeType time, FilterTagsType tags)
            {
                var keys = FilterHelper.GetFilterKeys(status, condition.FileType, size, time, tags);
                // Unions the ids under the chosen keys, then keeps only this test's files, since
                // the store holds files from other tests.
                return DataParseHelper.FilterKeyFileDic.GetValues(keys).Intersect(ids).OrderBy(id => id).ToList();
            }

            // All files in the photo or audio groups: a, b and c. d.zip is outside both groups.
            Assert.Equal(ids.Take(3), Matching(FilterFileStatusType.All, FilterFileSizeType.All, FilterModifyTimeType.All, FilterTagsType.All));
            Assert.Equal(new[] { ids[0], ids[2] }, Matching(new List<FileStatusType> { FileStatusType.ExistFile }.GetFilterFileStatus(), FilterFileSizeType.All, FilterModifyTimeType.All, FilterTagsType.All));
            // Only b.JPG is between 1 and 10 MB.
            Assert.Equal(new[] { ids[1] }, Matching(FilterFileStatusType.All, new List<FileSizeType> { FileSizeType.Size1M_10M }.GetFilterFileSize(), FilterModifyTimeType.All, FilterTagsType.All));
            Assert.Equal(new[] { ids[0] }, Matching(FilterFileStatusType.All, FilterFileSizeType.All, new List<DateTimeType> { DateTimeType.Recent7Days }.GetFilterModifyTime(), FilterTagsType.All));
            Assert.Equal(new[] { ids[0], ids[1] }, Matching(FilterFileStatusType.All, FilterFileSizeType.All, FilterModifyTimeType.All, new List<FileTagsType> { FileTagsType.Camera }.GetFilterTagsType()));
            // Null keys give an empty result instead of throwing.
            Assert.Empty(DataParseHelper.FilterKeyFileDic.GetValues(null));
        }

        [Fact]
        public async Task FilterDropDown_LoadsCountsWhenOpenedAndKeepsOrUndoesTheChoice()
        {
            Sample("/dropdown/").ParseBufferSync();
            var sizes = new CommonFilterCondition<FileSizeFilter>();
            // Opening starts loading the counts, and IsEnabled turns true once they are in.
            sizes.IsDropDownOpen = true;
            await WaitUntil(() => sizes.IsEnabled);
            Assert.Equal(FilterConverter.GetFileSizeFilter().Select(f => f.Count), sizes.Items.Select(f => f.Count));
            // The first entry counts the whole store.
            Assert.Equal(DataParseHelper.ScanTotalFileCount, sizes.Items[0].Count);

            sizes.Items[0].IsChecked = true;
            // Checking the first entry selects every entry.
            sizes.Checked(sizes.Items[0]);
            Assert.All(sizes.Items, f => Assert.True(f.IsSelected));
            sizes.Items[2].IsSelected = false;
            sizes.Checked(sizes.Items[2]);
            // Unselecting one entry leaves the first entry in the mixed null state.
            Assert.Null(sizes.Items[0].IsChecked);
            // Confirming before closing keeps the choice.
            sizes.IsConfirmFilter = true;
            sizes.IsDropDownOpen = false;
            Assert.True(sizes.HasCheckedItems);

            sizes.IsConfirmFilter = false;
            sizes.IsDropDownOpen = true;
            sizes.Items[1].IsSelected = false;
            // Closing without confirming undoes the change made since the last confirm, so entry 1
            // is selected again and entry 2 stays unselected.
            sizes.IsDropDownOpen = false;
            Assert.True(sizes.Items[1].IsSelected);
            Assert.False(sizes.Items[2].IsSelected);

            sizes.ResetChecked();
            Assert.False(sizes.HasCheckedItems);
            Assert.All(sizes.Items, f => Assert.False(f.IsSelected || f.IsChecked != false));
        }

        [Fact]
        public async Task ChildFilterDropDown_ChecksParentsTriState()
        {
            Proto.FileList(Proto.File("/childdropdown/a.jpg", 1), Proto.File("/childdropdown/b.png", 1)).ParseBufferSync();
            var types = new ChildFilterCondition<FileTypeFilter>();
            types.IsDropDownOpen = true;
            await WaitUntil(() => types.IsEnabled);
            // Items are indexed by FolderType value, so this is the photo group.
            var photo = types.Items[(int)FolderType.BPhoto];
            Assert.True(photo.HasItems);
            Assert.Same(photo, photo.Children[0].Parent);

            photo.Children[0].IsSelected = true;
            // Selecting one child leaves both its parent and the top entry mixed.
            types.Checked(photo.Children[0]);
            Assert.Null(photo.IsChecked);
            Assert.Null(types.Items[0].IsChecked);

            types.Items[0].IsChecked = true;
            // Checking the top entry checks every group and selects each child.
            types.Checked(types.Items[0]);
            Assert.All(types.Items, f => Assert.True(f.IsChecked));
            Assert.All(photo.Children, c => Assert.True(c.IsSelected));

            types.IsConfirmFilter = true;
            types.IsDropDownOpen = false;
            Assert.True(types.HasCheckedItems);
            // Resetting clears the children as well as the groups.
            types.ResetChecked();
            Assert.All(photo.Children, c => Assert.False(c.IsSelected));
            Assert.False(types.HasCheckedItems);
        }

        [Fact]
        public void SafeDictionary_GivesSnapshotsOnlyWhenValuesAreReadOnly()
        {
            var dictionary = new SafeDictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            Assert.True(dictionary.TryAdd("a", 1));
            // The given comparer makes "A" a duplicate of "a".
            Assert.False(dictionary.TryAdd("A", 2));
            // Taken before ValueReadOnly is set and expected to stay live: it shows "b" added
            // later.
            var live = dictionary.Keys;
            // A process-wide switch, put back in finally so other tests see the default.
            SafeDictionaryConfig.ValueReadOnly = true;
            try
            {
                Assert.True(dictionary.IsReadOnly);
                var keys = dictionary.Keys;
                var values = dictionary.Values;
                dictionary["b"] = 3;
                // While the switch is on, Keys and Values are expected to be snapshots that miss
                // the later "b".
                Assert.Equal(new[] { "a" }, keys);
                Assert.Equal(new[] { 1 }, values);
                Assert.Equal(new[] { "a", "b" }, live);
            }
            finally
            {
                SafeDictionaryConfig.ValueReadOnly = false;
            }
            // Removal goes through the case-insensitive comparer too.
            Assert.True(dictionary.TryRemove("B", out var removed));
            Assert.Equal(3, removed);
            Assert.False(dictionary.TryGetValue("b", out _));
            Assert.Single(dictionary);
            foreach (var pair in dictionary)
            {
                // Writing while enumerating is expected not to throw, and the new "a2" takes "a"'s
                // value.
                dictionary[pair.Key + "2"] = pair.Value;
            }
            Assert.Equal(1, dictionary["a2"]);
            dictionary.Clear();
            Assert.False(dictionary.ContainsKey("a"));
        }
    }
}
