/*
 * Checks the static converters, the helper extension methods, enum naming and classification,
 * paths resolved against the application directory, and the command-line message texts. Each fact
 * feeds literal inputs and compares exact outputs, so the byte orders, unit sizes, text formats
 * and padding asserted here are the contract for those helpers.
 */
using CaltaTor.FlashProgrammer.DataType;
using Xunit;

namespace CaltaTor.FlashProgrammer.Tests
{
    public class ConversionTests
    {
        [Fact]
        public void RfpConvertConvertsBytesVersionsAndEnums()
        {
            // Without a flag, the bytes are little-endian: 0x12345678 gives 78 56 34 12.
            Assert.Equal(new byte[] { 0x78, 0x56, 0x34, 0x12 }, RfpConvert.UIntToByte(0x12345678));
            // With true, each value is written big-endian, and the values are concatenated in
            // order.
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56, 0x78, 0, 0, 0, 1 }, RfpConvert.UIntToByte(new uint[] { 0x12345678, 1 }, true));
            // The offset 1 skips the leading byte before four bytes are read big-endian.
            Assert.Equal(0x12345678u, RfpConvert.ByteToUInt(new byte[] { 0, 0x12, 0x34, 0x56, 0x78 }, true, 1));
            Assert.Equal(new uint[] { 1, 2 }, RfpConvert.ByteToUIntArray(new byte[] { 1, 0, 0, 0, 2, 0, 0, 0 }));
            Assert.Equal((ushort)0x1234, RfpConvert.ByteToUShort(new byte[] { 0x34, 0x12 }));
            // Volts are stored in hundredths, so 3.3 becomes 330.
            Assert.Equal((ushort)330, RfpConvert.VoltageToUInt16(3.3));
            // The eight hex digits are grouped as 1, 2, 2 and 3: "000DB001" becomes "0.00.DB.001".
            Assert.Equal("0.00.DB.001", RfpConvert.UIntToVersionString(0x000DB001));
            Assert.Equal(ApiErrorCode.AreaOver, RfpConvert.UIntToErrorCodes(0xE3000109));
            // A code with no mapping throws NotSupportedException instead of returning a default.
            Assert.Throws<NotSupportedException>(() => RfpConvert.UIntToErrorCodes(0x12345678));
            Assert.True(RfpConvert.TryConvertToEnum("COMMTYPE_USB", out CommTypeBaseName tool));
            Assert.Equal(CommTypeBaseName.COMMTYPE_USB, tool);
            // Only member names are accepted; numeric text is refused.
            Assert.False(RfpConvert.TryConvertToEnum("99", out CommTypeBaseName _));
        }

        [Fact]
        public void ExtensionsFormatAndSplit()
        {
            // The units are binary: 1572864 is 1.5 × 1048576, so "1.5 MB". Values below 1024 get
            // no unit.
            Assert.Equal("1.5 MB", 1572864.ToByteSizeWithUnit());
            Assert.Equal("512 KB", 524288.ToByteSizeWithUnit());
            Assert.Equal("1.5 KB", 1536.ToByteSizeWithUnit());
            Assert.Equal("100", 100.ToByteSizeWithUnit());
            // AlignDown rounds down to a multiple of the alignment: 0x1234 becomes 0x1200.
            Assert.Equal(0x1200u, 0x1234u.AlignDown(0x100));
            Assert.Equal("0000ABCD", 0xABCDu.ToHexString(8));
            Assert.Equal("\"a b\"", "\"a b\"".DP());
            Assert.Equal("ab", "ab".DP(true));
            // ForceSplit cuts at the first separator only. Without a separator, the second part is
            // empty.
            Assert.Equal(("abc", "def.ghi"), "abc.def.ghi".ForceSplit('.'));
            Assert.Equal(("abc", ""), "abc".ForceSplit('.'));
            // PadLeft fills the front with 0xFF up to the requested length.
            Assert.Equal(new byte[] { 0xFF, 1 }, new byte[] { 1 }.PadLeft(2));
            // Rows shorter than the longest are padded with 0, so [[1,2],[3]] becomes
            // [[1,3],[2,0]].
            Assert.Equal(new[] { new[] { 1, 3 }, new[] { 2, 0 } }, new[] { new[] { 1, 2 }, new[] { 3 } }.Transpose());
            // Both CRLF and LF end a line.
            Assert.Equal(new[] { "a", "b", "c" }, "a\r\nb\nc".ToLines());
            Assert.Equal("Yes", true.ToYesNoString());
            var dictionary = new Dictionary<int, string> { [1] = "a" };
            // AddOrUpdate replaces the value of an existing key and adds a new key.
            dictionary.AddOrUpdate(1, "b");
            dictionary.AddOrUpdate(2, "c");
            Assert.Equal("b", dictionary[1]);
            Assert.Equal(2, dictionary.Count);
        }

        [Fact]
        public void EnumExtensionsNameAndClassify()
        {
            Assert.Equal("E2 emulator Lite", CommType.E2L.DisplayName());
            Assert.Equal("2 wire UART", InterfaceType.Uart2.DisplayName());
            Assert.Equal("OEM(PL2)", DlmStateType.OEM_PL2.DisplayName());
            // A value outside the enum's defined members throws instead of yielding a name.
            Assert.Throws<ArgumentOutOfRangeException>(() => ((CommType)99).DisplayName());
            // Only some checksum kinds support a range checksum: CRC-32 does and Add32 does not.
            Assert.True(SumTypes.Crc32.SupportsRangeCheckSum());
            Assert.False(SumTypes.Add32.SupportsRangeCheckSum());
            Assert.True(FileType.RpeSecure.IsSecureFileType());
            Assert.True(FileType.RpeImage.IsImageFileType());
            Assert.False(FileType.SRecord.IsImageFileType());
            // TOUCHIC is counted as part of the RL78 family.
            Assert.True(DeviceType.TOUCHIC.IsRL78Family());
            Assert.True(AreaType.Config3.IsConfigArea());
            Assert.False(AreaType.ExternalFlash1.IsCodeFlash());
        }

        [Fact]
        public void FilePathResolvesAgainstApplicationDirectory()
        {
            // A relative name is joined to the application directory, and a rooted path is
            // returned as it is.
            Assert.Equal(Path.Combine(ApplicationInfo.ApplicationDirectory, "Devices.xml"), FilePath.GetApplicationFilePath("Devices.xml"));
            Assert.Equal("/abs/x", FilePath.GetApplicationFilePath("/abs/x"));
            Assert.Equal(Path.GetFullPath("x"), FilePath.GetFullPath("x"));
            // The file lies two directory levels down inside a fresh Guid-named directory.
            // CreateFileDirectory creates every missing parent of the file.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "sub", "f.mot");
            FilePath.CreateFileDirectory(file);
            Assert.True(Directory.Exists(Path.GetDirectoryName(file)));
        }

        [Fact]
        public void CliTextsNameTheirSubject()
        {
            Assert.Equal("Option required: -port", Messages.Cli.RequiredOption("port"));
            Assert.Equal("No parameter: file", Messages.Cli.NoParameter("file"));
            Assert.Equal("No parameter: end for -range option", Messages.Cli.NoParameter("end", "range"));
            Assert.Equal("Cannot specified multiple parameter: x", Messages.Cli.MultipleParameter("x"));
            // When choices are given, they are listed after the value, each in single quotes and
            // separated by commas.
            Assert.Equal("Invalid value: 'q' (choose from 'a','b')", Messages.Cli.InvalidValue("q", new[] { "a", "b" }));
            Assert.Equal("Invalid data size: 3", Messages.Cli.InvalidDataSize("3"));
            Assert.Equal("Invalid size: 3", Messages.Cli.InvalidSize("3"));
            Assert.Equal("usb", Messages.Cli.EnumName(new Dictionary<string, CommType> { ["com"] = CommType.ComPort, ["usb"] = CommType.Usb }, CommType.Usb));
            // A value that is not in the dictionary gives an empty name.
            Assert.Equal("", Messages.Cli.EnumName(new Dictionary<string, CommType>(), CommType.Usb));
            Assert.Equal("Cannot load file (a.mot)", Messages.LoadFileError("a.mot"));
            // With null ranges, only the label is returned, padded with spaces on both sides.
            Assert.Equal("    Access Window       ", Messages.RangeLogMessage(null, OptionDataType.AccessWindow));
        }
    }
}
