/*
 * Drives Flash against the simulated device returned by FlashTests.OpenAndConnect for a chosen
 * family and tool. The tests cover erase and blank checks, writing with verify and reading back,
 * the error codes of failed writes and verifies, and the fixed log order of the automatic
 * procedure. They also cover state and key options, RA device details, SWAS recovery, copying
 * ranges between buffers, and external loader setup. Each test instance gets its own temp
 * directory for loader files, which Dispose deletes with its contents.
 */
using CaltaTor.FlashProgrammer.Api;
using CaltaTor.FlashProgrammer.DataType;
using Xunit;

namespace CaltaTor.FlashProgrammer.Tests
{
    /// <summary>
    /// Memory, options, recovery and external loaders of the simulated device, through Flash.
    /// </summary>
    public class FlashMemoryTests : IDisposable
    {
        readonly string _dir = Directory.CreateTempSubdirectory("rfp-mem-").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        static AddressRange R(uint start, uint end) => new(start, end);

        /// <summary>
        /// Two separate blocks: eight bytes at 0x100 and two bytes at 0xF1000. Every other address
        /// is left unwritten.
        /// </summary>
        static HexBuffer Program()
        {
            var buffer = new HexBuffer();
            buffer.Write(0x100, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 });
            buffer.Write(0xF1000, new byte[] { 0xAA, 0xBB });
            return buffer;
        }

        [Fact]
        public void EraseAndBlankCheck()
        {
            using var flash = FlashTests.OpenAndConnect(DeviceType.RL78, CommType.ComPort);
            var areas = new List<AreaType>();
            // Only events that carry an area are recorded, so the list shows the order in which
            // areas were handled.
            flash.OnFlashAreaChanged += (_, e) => { if (e.HasArea) areas.Add(e.Area); };
            // On this RL78 simulation, erasing everything handles Code1 and then Data1.
            Assert.True(flash.Erase(AreaType.All));
            Assert.Equal(new[] { AreaType.Code1, AreaType.Data1 }, areas);
            Assert.True(flash.BlankCheck(AreaType.Code1, out bool blank, out bool readProtected));
            Assert.True(blank);
            Assert.False(readProtected);

            using var program = Program();
            flash.Write(program, new[] { R(0x100, 0x107) });
            flash.BlankCheck(AreaType.Code1, out blank, out _);
            Assert.False(blank);
            // The range right after the written bytes is still blank.
            flash.BlankCheck(R(0x108, 0x3FF), out blank);
            Assert.True(blank);
            flash.Erase(AreaType.Code1);
            flash.BlankCheck(R(0x100, 0x107), out blank);
            Assert.True(blank);
            // Code2 does not exist on this device, so erasing it throws ArgumentException.
            Assert.Throws<ArgumentException>(() => flash.Erase(AreaType.Code2));
        }

        [Fact]
        public void WriteWithVerifyThenReadBack()
        {
            using var flash = FlashTests.OpenAndConnect(DeviceType.RL78, CommType.ComPort);
            using var program = Program();
            Assert.True(flash.CheckAreaOver(program));
            // The ranges are widened to the device's write unit before writing.
            var ranges = new[] { R(0x100, 0x107), R(0xF1000, 0xF1001) }.AlignWriteUnit(flash.Device).ToList();
            Assert.True(flash.Write(program, ranges, FlashFlags.Verify));

            using var area = new HexBuffer();
            Assert.True(flash.Read(area, AreaType.Code1));
            // Addresses outside the written bytes read back as 0xFF, so the bytes just before and
            // after the block are 0xFF.
            Assert.Equal(new byte[] { 0xFF, 1, 2, 3, 4, 5, 6, 7, 8, 0xFF }, area.Read(0xFF, 10));

            using var one = new HexBuffer();
            Assert.True(flash.Read(one, R(0x104, 0x105)));
            // Only the requested range is filled: 0x103 and 0x106, on either side of it, read as
            // 0xFF.
            Assert.Equal(new byte[] { 0xFF, 5, 6, 0xFF }, one.Read(0x103, 4));

            using var many = new HexBuffer();
            Assert.True(flash.Read(many, ranges));
            Assert.Equal(program.Read(0x100, 8), many.Read(0x100, 8));
            Assert.Equal(new byte[] { 0xAA, 0xBB }, many.Read(0xF1000, 2));
        }

        [Fact]
        public void WriteFailurePaths()
        {
            using var flash = FlashTests.OpenAndConnect(DeviceType.RL78, CommType.ComPort);
            using var program = Program();
            // A byte at 0x20000 lies beyond this device's memory, so both the check and a write of
            // that range fail with AreaOver.
            program.Write(0x20000, new byte[] { 1 });
            Assert.Equal(ApiErrorCode.AreaOver, Assert.Throws<RfpException>(() => flash.CheckAreaOver(program)).ErrorCode);
            Assert.Equal(ApiErrorCode.AreaOver, Assert.Throws<RfpException>(() => flash.Write(program, new[] { R(0x20000, 0x20000) })).ErrorCode);

            flash.Write(program, new[] { R(0x100, 0x107) });
            // Writing over cells that are already written fails with DevWrite when NoErase is set,
            // while a plain Write of the same range succeeds again.
            Assert.Equal(ApiErrorCode.DevWrite, Assert.Throws<RfpException>(() => flash.Write(program, new[] { R(0x100, 0x107) }, FlashFlags.NoErase)).ErrorCode);
            Assert.True(flash.Write(program, new[] { R(0x100, 0x107) }));

            using var other = new HexBuffer();
            other.Write(0x100, new byte[] { 9 });
            // The device holds 1 at 0x100 but the buffer has 9, so verifying fails with DevVerify.
            Assert.Equal(ApiErrorCode.DevVerify, Assert.Throws<RfpException>(() => flash.AutoProcedure(AutoProcedureActions.Verify, other, new[] { R(0x100, 0x107) }, SumTypes.None)).ErrorCode);
        }

        [Fact]
        public void AutomaticProcedureRunsItsActionsInOrder()
        {
            using var flash = FlashTests.OpenAndConnect(DeviceType.RH850);
            using var program = Program();
            // The option bytes are set so that the flash option write and verify steps have data
            // to use.
            program.SetOption(OptionDataType.OptionByte, new byte[] { 1, 2, 3, 4 });
            var lines = new List<string>();
            flash.OnFlashLogMessage += (_, e) => lines.Add(e.Message);
            var actions = AutoProcedureActions.EraseAll | AutoProcedureActions.Write | AutoProcedureActions.Verify | AutoProcedureActions.WriteFlashOptions
                | AutoProcedureActions.VerifyFlashOptions | AutoProcedureActions.ChecksumDevice | AutoProcedureActions.ChecksumFile;
            Assert.True(flash.AutoProcedure(actions, program, new[] { R(0x100, 0x107) }, SumTypes.Crc32 | SumTypes.Add32));
            // CalcCRC32 hashes UTF-8 bytes. Bytes 1 to 8 are all below 0x80, so the Latin-1 text
            // encodes back to exactly these eight bytes.
            var sum = CheckSum.CalcCRC32(System.Text.Encoding.Latin1.GetString(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }));
            // The log keeps this order whatever the order of the flags: the additive sum comes
            // before CRC-32, and the device before the file. The additive sum is 1+2+…+8 = 36 =
            // 0x24.
            Assert.Equal(new[] { "Erasing all areas.", "Writing.", "Verifying.", "Writing a flash option.", "Verifying a flash option.",
                "Device checksum (32bit additive): 00000024", $"Device checksum (CRC-32): {sum:X8}",
                "File checksum (32bit additive): 00000024", $"File checksum (CRC-32): {sum:X8}" }, lines);
            Assert.True(flash.VerifyDeviceOption(program, OptionDataType.OptionByte));
        }

        [Fact]
        public void OptionsStateAndKeys()
        {
            using var flash = FlashTests.OpenAndConnect(DeviceType.RA);
            // The RA simulation starts in the SSD state, and WriteState changes what ReadState
            // returns.
            Assert.Equal(DlmStateType.SSD, flash.ReadState());
            flash.WriteState(DlmStateType.DPL);
            Assert.Equal(DlmStateType.DPL, flash.ReadState());

            // No AL2 key is reported until one has been written.
            Assert.False(flash.HasStateKeyInDevice(OptionDataType.AL2Key));
            using var key = new HexBuffer();
            key.SetOption(OptionDataType.AL2Key, new byte[16]);
            Assert.True(flash.WriteDeviceOption(key, OptionDataType.AL2Key));
            Assert.True(flash.HasStateKeyInDevice(OptionDataType.AL2Key));
            Assert.True(flash.VerifyDeviceOption(key, OptionDataType.AL2Key));
            // A one-byte key differs from the 16 zero bytes stored, so the verify fails with
            // DevVerify.
            key.SetOption(OptionDataType.AL2Key, new byte[] { 1 });
            Assert.Equal(ApiErrorCode.DevVerify, Assert.Throws<RfpException>(() => flash.VerifyDeviceOption(key, OptionDataType.AL2Key)).ErrorCode);

            using var read = new HexBuffer();
            Assert.True(flash.ReadDeviceOption(read, OptionDataType.AL2Key));
            Assert.Equal(new byte[16], read.GetOption(OptionDataType.AL2Key, out byte[] bytes) ? bytes : null);
            // Boundary is not an option of this device, so reading it and writing it both fail
            // with OptionNotFound.
            Assert.Equal(ApiErrorCode.OptionNotFound, Assert.Throws<RfpException>(() => flash.ReadDeviceOption(read, OptionDataType.Boundary)).ErrorCode);
            Assert.Equal(ApiErrorCode.OptionNotFound, Assert.Throws<RfpException>(() => flash.WriteDeviceOption(new HexBuffer(), OptionDataType.Boundary)).ErrorCode);
        }

        [Fact]
        public void RADeviceInformationAndSignature()
        {
            using var flash = FlashTests.OpenAndConnect(DeviceType.RA);
            var device = flash.Device;
            Assert.True(device.HasTrustZoneType2);
            Assert.False(device.HasTrustZoneType1);
            Assert.True(device.IsRA8x2);
            Assert.Contains(OptionDataType.OemRootKey3, device.SupportedFlashOptions);
            Assert.Contains(ProtectFlags.AuthLevel1, device.SupportedProtectFlags);
            var signature = flash.GetSignatureMessage(true);
            Assert.Contains("    Current state: SSD", signature);
            Assert.Contains("    Current Authentication Level: AL2", signature);
            Assert.Contains("    OEM Root Public Key 3 Injection: No", signature);
            Assert.Contains("    BLANK Key Injection: No", signature);
            Assert.False(flash.SuppressInformationEvent);
            // Setting SuppressInformationEvent stays in effect after a signature call.
            flash.SuppressInformationEvent = true;
            flash.GetSignatureMessage();
            Assert.True(flash.SuppressInformationEvent);
            // RA8_B has no entry of its own, so the unit is the one the device reports.
            Assert.Equal(4, device.Memory.GetCheckSumUnitSize(0));
        }

        [Fact]
        public void SwasRecoveryOnlyOnRH850()
        {
            // The first Flash is disposed before the second is opened.
            using (var flash = FlashTests.OpenAndConnect(DeviceType.RH850))
            {
                Assert.True(flash.SwasRecover());
            }
            using var other = FlashTests.OpenAndConnect(DeviceType.RL78, CommType.ComPort);
            // Recovery on RL78 throws NotSupportedException.
            Assert.Throws<NotSupportedException>(() => other.SwasRecover());
        }

        [Fact]
        public void CopiesRangesBetweenBuffers()
        {
            using var flash = FlashTests.OpenAndConnect(DeviceType.RL78, CommType.ComPort);
            using var program = Program();
            using var copy = new HexBuffer();
            // Only the listed ranges are copied, and their neighbours in the target stay 0xFF.
            Assert.True(flash.WriteToHexBuffer(program, copy, new[] { R(0x102, 0x103), R(0xF1001, 0xF1001) }));
            Assert.Equal(new byte[] { 0xFF, 3, 4, 0xFF }, copy.Read(0x101, 4));
            Assert.Equal(new byte[] { 0xFF, 0xBB }, copy.Read(0xF1000, 2));
        }

        [Fact]
        public void ExternalLoaderAddsItsMemory()
        {
            var loader = Path.Combine(_dir, "qspi.ldr");
            // The loader file consists of key=value lines. Each sector line adds one (size, count)
            // group.
            File.WriteAllText(loader, "name=QSPI loader\ndevice=R7F70SIM\nstart=0x10000000\nmemory=QSPI flash\nsize=0x20000\nwrite_unit=0x100\nsector=0x1000,16\nsector=0x10000,1\n");
            using var flash = FlashTests.OpenAndConnect(DeviceType.RH850);
            var info = flash.GetExternalLoaderInfo(loader);
            // Sector sizes and counts add up to the memory size: 0x1000×16 + 0x10000×1 = 0x20000.
            Assert.Equal(new[] { "External loader information:", "    Name: QSPI loader", $"    Loader file name: {loader}", "    Device name: R7F70SIM",
                "    Start address: 0x10000000", "    External memory name: QSPI flash", "    External memory size: 0x00020000", "    Write unit: 0x00000100",
                "    Sector: [Size : Count]", "        Sector0: [0x00001000:16]", "        Sector1: [0x00010000:1]" }, info);
            // Before setup, the list holds only its header line.
            Assert.Equal(new[] { "[External loader name]" }, flash.GetExternalLoaderNameList());

            Assert.True(flash.SetupExternalLoader(loader, ""));
            Assert.Equal(new[] { "[External loader name]", "QSPI loader" }, flash.GetExternalLoaderNameList());
            // The device info is fetched again so that the messages include the newly added
            // external memory.
            flash.GetDeviceInfo();
            var signature = flash.GetSignatureMessage();
            Assert.Contains("    External Flash Info: ", signature);
            Assert.Contains("        Device name: QSPI flash", signature);
            // 0x20000 bytes is 128 KB. The memory line that follows runs from 0x10000000 to
            // 0x1001FFFF, with a block size of 4 KB, which is the first sector size of 0x1000.
            Assert.Contains("        Size: 128 KB", signature);
            Assert.Equal("    10000000 - 1001FFFF: External Flash (Block Size: 4 KB)", flash.GetMemorySizeMessage().Last());
            Assert.True(flash.Erase(AreaType.ExternalFlash1));

            File.WriteAllText(loader, "name=broken\nsector=x\n");
            // A loader file that cannot be parsed fails setup with BadFile, and reading its info
            // throws ArgumentException.
            Assert.Equal(ApiErrorCode.BadFile, Assert.Throws<RfpException>(() => flash.SetupExternalLoader(loader, "")).ErrorCode);
            Assert.Throws<ArgumentException>(() => flash.GetExternalLoaderInfo(loader));
        }
    }
}
