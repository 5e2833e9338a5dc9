using System.IO.Hashing;
using System.Text;

namespace CaltaTor.FlashProgrammer
{
    /// <summary>
    /// Checksums of texts.
    /// </summary>
    public static class CheckSum
    {
        /// <summary>
        /// The common CRC-32 (zip's) of the text's UTF-8 bytes.
        /// </summary>
        public static uint CalcCRC32(string text)
        {
            return Crc32.HashToUInt32(Encoding.UTF8.GetBytes(text));
        }
    }
}
