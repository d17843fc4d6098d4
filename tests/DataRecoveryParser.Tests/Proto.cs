using System.Collections.Generic;
using System.IO;
using DataRecoveryParser.Models;
using ProtoBuf;
using Xunit;

namespace DataRecoveryParser.Tests
{
    /// <summary>
    /// Builds the engine's messages with protobuf-net from the library's own contracts.
    /// </summary>
    public static class Proto
    {
        public static byte[] Bytes<T>(T message)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, message);
                return stream.ToArray();
            }
        }

        public static T RoundTrip<T>(T message)
        {
            using (var stream = new MemoryStream(Bytes(message)))
            {
                return Serializer.Deserialize<T>(stream);
            }
        }

        public static DiskFile File(string path, ulong size, bool exist = true, long? modified = null, TagsType tag = TagsType.None, string tagName = null)
        {
            return new DiskFile { TempFullPath = path, Size = size, IsExist = exist, Modify_time = modified, TagType = tag, TagName = tagName };
        }

        public static byte[] FileList(params DiskFile[] files)
        {
            return Bytes(new DiskDataWrapper { Uuid = "u", File_list = new List<DiskFile>(files) });
        }
    }

    /// <summary>
    /// Tests that touch the shared file store or the filter statics run one at a time.
    /// </summary>
    [CollectionDefinition("Store", DisableParallelization = true)]
    public class StoreCollection
    {
    }
}
