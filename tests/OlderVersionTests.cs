/*
 * Checks RfpConvert's hex-text, byte and number conversions, and the extension methods that format
 * sizes, align addresses and describe enum values.
 */
using Elmerex.FlashProgrammer;
using Elmerex.FlashProgrammer.Common;
using Xunit;

namespace Elmerex.FlashProgrammer.Tests
{
    public class OlderConversionTests
    {
        [Fact]
        public void RfpConvertConvertsHexTextAndBytes()
        {
            Assert.Equal(new byte[] { 0x0A, 0xFF }, RfpConvert.StringToBinary("0AFF"));
            Assert.Equal("0AFF", RfpConvert.BinaryToString(new byte[] { 0x0A, 0xFF }));
            // Both odd-length text and non-hex digits throw FormatException.
            Assert.Throws<FormatException>(() => RfpConvert.StringToBinary("ABC"));
            Assert.Throws<FormatException>(() => RfpConvert.StringToBinary("ZZ"));
            // With true the most significant byte comes first, while ByteToUInt reads its input
            // least significant byte first.
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78 }, RfpConvert.UIntToByte(0x12345678, true));
            Assert.Equal(0x12345678u, RfpConvert.ByteToUInt(new byte[] { 0x78, 0x56, 0x34, 0x12 }));
            // The eight hex digits 000DB001 are split 1-2-2-3 into 0, 00, DB and 001.
            Assert.Equal("0.00.DB.001", RfpConvert.UIntToVersionString(0x000DB001));
            Assert.Throws<NotSupportedException>(() => RfpConvert.UIntToErrorCodes(0x12345678));
        }

        [Fact]
        public void ExtensionsAndEnumNames()
        {
            // 1572864 is 1.5 × 1048576, and 1536 is 1.5 × 1024.
            Assert.Equal("1.5 MB", 1572864.ToByteSizeWithUnit());
            Assert.Equal("1.5 KB", 1536.ToByteSizeWithUnit());
            // Rounding 0x1234 down to a multiple of 0x100 drops the low 0x34.
            Assert.Equal(0x1200u, 0x1234u.AlignDown(0x100));
            Assert.Equal("No", false.ToYesNoString());
            Assert.Equal("CRC-32", SumTypes.Crc32.DisplayName());
            Assert.Equal(2, SumTypes.Crc16.CheckSumSize());
            Assert.Throws<ArgumentOutOfRangeException>(() => SumTypes.None.CheckSumSize());
            Assert.Equal("J-Link", CommType.JLink.DisplayName());
            Assert.True(AreaType.Data2.IsDataFlash());
        }
    }
}
