using System.IO;

namespace Zalralix.Toolkit.Stream
{
    /// <summary>
    /// The readable content of an installed module package (.mod): the package bytes with the
    /// module key laid over them, which gives the password-protected zip that Product reads.
    /// </summary>
    public class ModuleStream : MemoryStream
    {
        public ModuleStream(byte[] modFile, byte[] key, string userID, string productUid)
            : base(Decode(modFile, key), false)
        {
        }

        static byte[] Decode(byte[] modFile, byte[] key)
        {
            byte[] data = new byte[modFile.Length];
            for (int i = 0; i < data.Length; i++)
                data[i] = (byte)(modFile[i] ^ key[i % key.Length]);
            return data;
        }
    }
}
