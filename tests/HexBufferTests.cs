/*
 * Tests HexBuffer, RfpFile, Feature and DeviceListFile. The tests cover loading and saving
 * S-record, Intel HEX, binary and password-protected container files, options and key files, file
 * type and info detection, and how failing calls turn into exceptions and last-error codes. xUnit
 * creates a new instance for each test, so each test gets its own temporary directory: the field
 * initializer creates it and Dispose deletes it with its contents. Every file a test writes goes
 * there through PathOf, and bytes never written read back as 0xFF.
 */
using CaltaTor.FlashProgrammer.Api;
using Xunit;

namespace CaltaTor.FlashProgrammer.Tests
{
    /// <summary>
    /// Program-file buffers and files, through the stand-in engine.
    /// </summary>
    public class HexBufferTests : IDisposable
    {
        readonly string _dir = Directory.CreateTempSubdirectory("rfp-hex-").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        string PathOf(string name) => Path.Combine(_dir, name);

        /// <summary>Eight bytes 01..08 at 0x1000 and AA BB at 0x20000.</summary>
        string WriteSRecord(string name = "prog.mot")
        {
            // The file is rewritten on every call, so a test calling it twice with the same name
            // gets a fresh copy.
            File.WriteAllText(PathOf(name), "S00600004844521B\nS10B10000102030405060708C0\nS206020000AABB92\nS9030000FC\n");
            return PathOf(name);
        }

        [Fact]
        public void FeatureGivesVersionAndTools()
        {
            // A second namespace exposes the same Feature and reports the same version.
            Assert.Equal("1.03.00.001", Feature.GetVersion());
            Assert.Equal(7, Feature.SupportedTools.Count());
            Assert.Equal("1.03.00.001", Elmerex.FlashProgrammer.Api.Feature.GetVersion());
        }

        [Fact]
        public void LoadSaveAndLoadAgainKeepsBytesAndOffset()
        {
            using var buffer = new HexBuffer();
            // The offset is added to every record address. The eight bytes at 0x1000 therefore
            // land at 0x1100, so reading ten bytes from 0x10FF gives FF, 01..08, FF. The AA BB
            // bytes move to 0x20100.
            Assert.True(buffer.LoadFile(WriteSRecord(), 0x100));
            Assert.Equal(new byte[] { 0xFF, 1, 2, 3, 4, 5, 6, 7, 8, 0xFF }, buffer.Read(0x10FF, 10));
            Assert.Equal(new byte[] { 0xAA, 0xBB }, buffer.Read(0x20100, 2));
            // A plain S-record load is not an image file; only the container tests below set this
            // flag.
            Assert.False(buffer.IsImageFileLoaded);

            // Both text formats must reload with offset 0 to the same shifted addresses. 0x20102
            // reads 0xFF because nothing was written there.
            foreach (var type in new[] { FileType.IntelHex, FileType.SRecord })
            {
                // The numeric value of the type keeps the two saved files apart.
                var saved = PathOf($"out{(int)type}");
                Assert.True(buffer.SaveFile(saved, type));
                Assert.Equal(type, RfpFile.GetFileType(saved));
                using var again = new HexBuffer();
                again.LoadFile(saved, 0);
                Assert.Equal(buffer.Read(0x1000, 0x200), again.Read(0x1000, 0x200));
                Assert.Equal(new byte[] { 0xAA, 0xBB, 0xFF }, again.Read(0x20100, 3));
            }

            // This saves the four bytes 01 02 03 04 from 0x1100. Reloaded at 0x40 and read as a
            // uint, they give 0x04030201, so ReadUInt without a flag reads least significant byte
            // first.
            Assert.True(buffer.SaveBinary(PathOf("out.bin"), 0x1100, 4));
            using var binary = new HexBuffer();
            binary.LoadBinary(PathOf("out.bin"), 0x40);
            Assert.Equal(0x04030201u, binary.ReadUInt(0x40));
        }

        [Fact]
        public void SavingOverAFileNeedsOverwrite()
        {
            using var buffer = new HexBuffer();
            // One written byte gives the buffer something to save.
            buffer.Write(0, new byte[] { 1 });
            var path = WriteSRecord();
            // Saving over an existing path without SaveFileFlags.Overwrite is refused with
            // FileAlreadyExists. SaveBinary, called without flags, is refused too.
            var refused = Assert.Throws<RfpException>(() => buffer.SaveFile(path, FileType.SRecord));
            Assert.Equal(ApiErrorCode.FileAlreadyExists, refused.ErrorCode);
            Assert.True(buffer.SaveFile(path, FileType.SRecord, SaveFileFlags.Overwrite));
            Assert.Throws<RfpException>(() => buffer.SaveBinary(path, 0, 1));
        }

        [Fact]
        public void BadFilesAreRefused()
        {
            using var buffer = new HexBuffer();
            // This is the same data record as in WriteSRecord with its last byte changed, and the
            // load rejects it with BadFile.
            File.WriteAllText(PathOf("bad.mot"), "S10B10000102030405060708C1\n");
            Assert.Equal(ApiErrorCode.BadFile, Assert.Throws<RfpException>(() => buffer.LoadFile(PathOf("bad.mot"), 0)).ErrorCode);
            // A malformed Intel HEX line is rejected with BadFile as well.
            File.WriteAllText(PathOf("bad.hex"), ":0200000401\n");
            Assert.Equal(ApiErrorCode.BadFile, Assert.Throws<RfpException>(() => buffer.LoadFile(PathOf("bad.hex"), 0)).ErrorCode);
            Assert.Equal(ApiErrorCode.FileNotFound, Assert.Throws<RfpException>(() => buffer.LoadFile(PathOf("none"), 0)).ErrorCode);
            Assert.Equal(ApiErrorCode.FileNotFound, Assert.Throws<RfpException>(() => buffer.LoadBinary(PathOf("none"), 0)).ErrorCode);
            // The failed loads wrote nothing, so the buffer still reads 0xFF.
            Assert.Equal(0xFF, buffer.Read(0x1000, 1)[0]);
        }

        /// <summary>
        /// Each container type hides the plain data and reloads only with the password it was saved
        /// with. IsImageFileLoaded and IsSecureFileLoaded report which kind was read.
        /// </summary>
        [Theory]
        [InlineData(FileType.RpeImage, true, false)]
        [InlineData(FileType.RpeSecure, true, true)]
        public void EncryptedContainerNeedsItsPassword(FileType type, bool image, bool secure)
        {
            using var buffer = new HexBuffer();
            buffer.LoadFile(WriteSRecord(), 0);
            buffer.SetPassword("secret");
            var container = PathOf("prog.rpe");
            buffer.SaveFile(container, type);
            Assert.Equal(type, RfpFile.GetFileType(container));
            // The data bytes must not appear as readable hex text in the container.
            Assert.DoesNotContain("0102030405", File.ReadAllText(container));

            using var noPassword = new HexBuffer();
            // A missing password and a wrong one both fail with InvalidPassword.
            Assert.Equal(ApiErrorCode.InvalidPassword, Assert.Throws<RfpException>(() => noPassword.LoadFile(container, 0)).ErrorCode);
            noPassword.SetPassword("wrong");
            Assert.Equal(ApiErrorCode.InvalidPassword, Assert.Throws<RfpException>(() => noPassword.LoadFile(container, 0)).ErrorCode);

            using var right = new HexBuffer();
            right.SetPassword("secret");
            Assert.True(right.LoadFile(container, 0));
            Assert.Equal(buffer.Read(0x1000, 8), right.Read(0x1000, 8));
            Assert.Equal(image, right.IsImageFileLoaded);
            Assert.Equal(secure, right.IsSecureFileLoaded);
        }

        [Fact]
        public void EncryptFlagWritesContainer()
        {
            using var buffer = new HexBuffer();
            // Passing true stores the value most significant byte first, as the read-back 11 22 33
            // 44 shows.
            buffer.WriteUInt(0x10, 0x11223344, true);
            // Encrypt overrides the requested SRecord type: the file is detected as Rpe and loads
            // back with no password set.
            buffer.SaveFile(PathOf("e.rpe"), FileType.SRecord, SaveFileFlags.Encrypt);
            Assert.Equal(FileType.Rpe, RfpFile.GetFileType(PathOf("e.rpe")));
            using var again = new HexBuffer();
            again.LoadFile(PathOf("e.rpe"), 0);
            Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44 }, again.Read(0x10, 4));
        }

        [Fact]
        public void SecureLoaderPasswordSizeMustFit()
        {
            using var buffer = new HexBuffer();
            // A size of 4 is accepted. A size of 0 throws ArgumentException and leaves InvalidSize
            // as the last error.
            buffer.SetSecureLoaderPassword(4, new byte[4], new byte[4]);
            Assert.Throws<ArgumentException>(() => buffer.SetSecureLoaderPassword(0, new byte[4], new byte[4]));
            Assert.Equal(ApiErrorCode.InvalidSize, buffer.GetLastError());
        }

        [Fact]
        public void OptionsAndKeys()
        {
            using var buffer = new HexBuffer();
            // An absent option reports false and yields an empty array, not null.
            Assert.False(buffer.HasOption(OptionDataType.ID));
            Assert.False(buffer.GetOption(OptionDataType.ID, out byte[] none));
            Assert.Empty(none);

            buffer.SetOption(OptionDataType.Dlm, 5u);
            Assert.True(buffer.GetOption(OptionDataType.Dlm, out uint state));
            Assert.Equal(5u, state);

            // The eight bytes read as uint[] give {1, 2}, four bytes each with the least
            // significant byte first. The same option read as a single uint returns false.
            buffer.SetOption(OptionDataType.AccessWindow, new byte[] { 1, 0, 0, 0, 2, 0, 0, 0 });
            Assert.True(buffer.GetOption(OptionDataType.AccessWindow, out uint[] window));
            Assert.Equal(new uint[] { 1, 2 }, window);
            Assert.False(buffer.GetOption(OptionDataType.AccessWindow, out uint _));

            // A six-byte value cannot be read as uint[], yet HasOption still reports it present.
            buffer.SetOption(OptionDataType.ID, new byte[6]);
            Assert.False(buffer.GetOption(OptionDataType.ID, out uint[] _));
            Assert.True(buffer.HasOption(OptionDataType.ID));

            // The key file holds sixteen hex bytes split by a space and a line break. LoadKey
            // reads them as one 16-byte key whose last byte is FF.
            File.WriteAllText(PathOf("sec.key"), "00112233 44556677\n8899AABBCCDDEEFF\n");
            Assert.Equal(FileType.Key, RfpFile.GetFileType(PathOf("sec.key")));
            Assert.True(buffer.LoadKey(PathOf("sec.key"), OptionDataType.SecKey));
            Assert.True(buffer.GetOption(OptionDataType.SecKey, out byte[] key));
            Assert.Equal(16, key.Length);
            Assert.Equal(0xFF, key[15]);

            // LoadUserKey writes the same key bytes into the buffer at the given address instead
            // of into an option.
            Assert.True(buffer.LoadUserKey(PathOf("sec.key"), 0x300));
            Assert.Equal(new byte[] { 0x00, 0x11, 0x22 }, buffer.Read(0x300, 3));
            // A token that is not hex makes LoadKey throw.
            File.WriteAllText(PathOf("bad.key"), "0011 zz");
            Assert.Throws<RfpException>(() => buffer.LoadKey(PathOf("bad.key"), OptionDataType.SecKey));
        }

        [Fact]
        public void FileTypeAndInfo()
        {
            var path = WriteSRecord();
            var info = RfpFile.GetFileInfo(path);
            // GetFileInfo reports the size on disk and a CRC-32 equal to CalcCRC32 over the file's
            // text.
            Assert.Equal((uint)new System.IO.FileInfo(path).Length, info.Size);
            Assert.Equal(CheckSum.CalcCRC32(File.ReadAllText(path)), info.Crc);
            File.WriteAllText(PathOf("a.hex"), ":00000001FF\n");
            Assert.Equal(FileType.IntelHex, RfpFile.GetFileType(PathOf("a.hex")));
            File.WriteAllText(PathOf("a.txt"), "hello");
            // Content in neither format raises UnsupportedFile, and a missing path raises
            // FileNotFound.
            Assert.Equal(ApiErrorCode.UnsupportedFile, Assert.Throws<RfpException>(() => RfpFile.GetFileType(PathOf("a.txt"))).ErrorCode);
            Assert.Equal(ApiErrorCode.FileNotFound, Assert.Throws<RfpException>(() => RfpFile.GetFileInfo(PathOf("none"))).ErrorCode);
        }

        [Fact]
        public void FailingCodesBecomeTheirExceptions()
        {
            using var buffer = new HexBuffer();
            // A null path counts as an argument error and surfaces as ArgumentException. A missing
            // file surfaces as RfpException. Each message is the code followed by the text.
            var argument = Assert.Throws<ArgumentException>(() => buffer.LoadFile(null, 0));
            Assert.Equal("E2000001: Invalid argument.", argument.Message);

            var failure = Assert.Throws<RfpException>(() => buffer.LoadFile(PathOf("none"), 0));
            Assert.Equal("E3000002: File not found.", failure.Message);
            Assert.Equal(ApiErrorCode.FileNotFound, buffer.GetLastError());
            Assert.Equal("File not found.", buffer.GetLastErrorString());
            // The Japanese lookup returns the same English text here.
            Assert.Equal("File not found.", buffer.GetLastErrorString(LangType.Japanese));

            // ApiErrorVerbose is process-wide and appends the calling method's name to
            // ErrorMessage, so the finally block resets it before other tests run.
            GlobalSettings.ApiErrorVerbose = true;
            try
            {
                Assert.Equal("File not found. (LoadFile)", Assert.Throws<RfpException>(() => buffer.LoadFile(PathOf("none"), 0)).ErrorMessage);
            }
            finally
            {
                GlobalSettings.ApiErrorVerbose = false;
            }
        }

        [Fact]
        public void ToolListAsksSupportedTools()
        {
            // Borrows DeviceListFileTests to write a device list into its own temporary directory.
            // It is created by hand rather than by xUnit here, so it is disposed by hand too.
            var list = new DeviceListFileTests();
            try
            {
                var file = new DeviceListFile();
                file.LoadFile(list.WriteDeviceList());
                // GetToolList returns the number and name of each tool listed for the given
                // device.
                Assert.Equal(new[] { new KeyValuePair<uint, string>(1, "COM port"), new KeyValuePair<uint, string>(12, "E2 emulator") }, file.GetToolList("RL78_G1x"));
            }
            finally
            {
                list.Dispose();
            }
        }
    }
}
