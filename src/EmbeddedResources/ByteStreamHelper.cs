using System.IO;

namespace EmbeddedResources
{
    /// <summary>
    /// Reads an embedded resource stream into memory. It decodes nothing: the key is not used.
    /// </summary>
    static class ByteStreamHelper
    {
        public static byte[] ReadBytes(long key, Stream stream)
        {
            MemoryStream buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return buffer.ToArray();
        }
    }
}
