/*
 * Exercises the RfpFile helpers against real files in a temporary directory: encrypting and
 * decrypting S-record text with a password, and looking up keys in an INI-style profile. Each test
 * instance gets its own directory, created when the instance is constructed and deleted with its
 * contents on Dispose, so tests never share files.
 */
using Elmerex.FlashProgrammer;
using Elmerex.FlashProgrammer.Api;
using Xunit;

namespace Elmerex.FlashProgrammer.Tests
{
    /// <summary>
    /// The older version's file helpers, through the stand-in engine.
    /// </summary>
    public class OlderFileTests : IDisposable
    {
        readonly string _dir = Directory.CreateTempSubdirectory("rfp-old-").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        string PathOf(string name) => Path.Combine(_dir, name);

        [Fact]
        public void EncryptAndDecryptRoundTrip()
        {
            File.WriteAllText(PathOf("p.mot"), "S10B10000102030405060708C0\nS9030000FC\n");
            Assert.Equal(ApiErrorCode.Success, RfpFile.RFPHex_Encrypt(PathOf("p.mot"), PathOf("p.rpe"), "pw", FileFlags.None));
            Assert.Equal(FileType.Rpe, RfpFile.GetFileType(PathOf("p.rpe")));
            Assert.False(RfpFile.IsImageFile(PathOf("p.mot")));
            Assert.False(RfpFile.IsImageFile(PathOf("none")));
            // There is no Overwrite flag and p.rpe now exists, so a second encrypt to the same
            // output is refused rather than replacing it.
            Assert.Equal(ApiErrorCode.FileAlreadyExists, RfpFile.RFPHex_Encrypt(PathOf("p.mot"), PathOf("p.rpe"), "pw", FileFlags.None));

            Assert.Equal(ApiErrorCode.InvalidPassword, RfpFile.RFPHex_Decrypt(PathOf("p.rpe"), PathOf("back.mot"), "bad", FileFlags.None));
            // This call passes without Overwrite, which shows that the failed decrypt above left
            // no back.mot behind.
            Assert.Equal(ApiErrorCode.Success, RfpFile.RFPHex_Decrypt(PathOf("p.rpe"), PathOf("back.mot"), "pw", FileFlags.None));
            // The input held only S1 and S9 records, yet the output contains S3, so the decrypted
            // text uses 32-bit-address records.
            Assert.Contains("S3", File.ReadAllText(PathOf("back.mot")));
            Assert.Equal(ApiErrorCode.Success, RfpFile.RFPHex_Decrypt(PathOf("p.rpe"), PathOf("back.mot"), "pw", FileFlags.Overwrite));
            Assert.Equal((uint)new System.IO.FileInfo(PathOf("p.mot")).Length, RfpFile.GetFileInfo(PathOf("p.mot")).Size);
        }

        [Fact]
        public void ReadProfileStringFindsKeyInSection()
        {
            // The Tool section also has a Name key, so getting RX65N shows the lookup is limited
            // to the requested section.
            File.WriteAllText(PathOf("a.ini"), "[Tool]\nName = E2\n[Device]\nName=RX65N\n; Name=none\n");
            Assert.Equal(ApiErrorCode.Success, RfpFile.ReadProfileString(PathOf("a.ini"), "Device", "Name", out var value));
            Assert.Equal("RX65N", value);
            // A missing key and a missing section both give NoData; only a missing file gives
            // FileNotFound.
            Assert.Equal(ApiErrorCode.NoData, RfpFile.ReadProfileString(PathOf("a.ini"), "Device", "Port", out _));
            Assert.Equal(ApiErrorCode.NoData, RfpFile.ReadProfileString(PathOf("a.ini"), "Other", "Name", out _));
            Assert.Equal(ApiErrorCode.FileNotFound, RfpFile.ReadProfileString(PathOf("none.ini"), "Device", "Name", out _));
        }
    }
}
