using System.IO;
using ProtoBuf;

namespace DataRecoveryParser.Helper
{
    public static class ExtensionHelper
    {
        /// <summary>
        /// Decodes a protobuf message; null when the bytes are null or don't decode.
        /// </summary>
        public static T Deserialize<T>(this byte[] buffer) where T : class
        {
            if (buffer == null)
            {
                return null;
            }
            try
            {
                using (var stream = new MemoryStream(buffer))
                {
                    return Serializer.Deserialize<T>(stream);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The text from the last dot of the name part, e.g. ".jpg"; "" when there is none.
        /// Path.GetExtension is not used: it throws on characters that recovered names carry.
        /// </summary>
        public static string GetExtension(this string path)
        {
            if (path == null)
            {
                return string.Empty;
            }
            var dot = path.LastIndexOf('.');
            return dot < 0 || dot < path.LastIndexOfAny(new[] { '\\', '/' }) ? string.Empty : path.Substring(dot);
        }
    }
}
