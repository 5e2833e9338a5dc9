/*
 * Tests the Flash API end to end: listing the ports of a tool type, opening and closing a tool,
 * connecting to a device, reading its clock, baud-rate and memory information, and the events
 * raised while connecting. Most tests go through OpenAndConnect, which runs the call order the API
 * needs: Open, an optional SetConnectInfo, Connect, then GetDeviceInfo. Tests that check a failure
 * or an event build that sequence by hand so they can stop or hook in partway. The assertions fix
 * the exact strings, codes and lists the device reports, so any change in what is reported fails
 * here.
 */
using CaltaTor.FlashProgrammer.Api;
using CaltaTor.FlashProgrammer.ComponentModel;
using CaltaTor.FlashProgrammer.DataType;
using Xunit;

namespace CaltaTor.FlashProgrammer.Tests
{
    /// <summary>
    /// The tool and the simulated device of the stand-in engine, through Flash.
    /// </summary>
    public class FlashTests
    {
        /// <summary>The ID the simulated RH850 device holds: 0x10, 0x11, ... 0x2F.</summary>
        internal static readonly byte[] DeviceID = Enumerable.Range(0x10, 32).Select(i => (byte)i).ToArray();

        /// <summary>
        /// Opens the first port listed for the tool type and connects at the given baud rate. It
        /// then loads device information so that Device can be read. The caller owns the returned
        /// Flash and must dispose it.
        /// </summary>
        internal static Flash OpenAndConnect(DeviceType device, CommType comm = CommType.E2, int baudrate = 0)
        {
            var flash = new Flash();
            // First() throws InvalidOperationException if the tool type lists no ports, which is
            // what CommType 2 does in ListsPortsOfAToolType.
            flash.Open(device, comm, flash.GetCommList(comm).First().Name, InterfaceType.Uart1, OpenFlags.None);
            // The ID is given beforehand only for RH850. Without it, Connect fails with
            // DevAuthentication unless an OnQueryID handler supplies the ID.
            if (device == DeviceType.RH850) flash.SetConnectInfo(SecurityType.ID, DeviceID);
            // Connect takes a HexBuffer argument. The helper has no use for its contents, so the
            // buffer is disposed when the helper returns.
            using var info = new HexBuffer();
            flash.Connect(ModeEntryType.Default, baudrate, ConnectFlags.None, info);
            // Calling GetDeviceInfo before Connect throws ArgumentException, so it comes last.
            // Every test reads Device only after this call.
            flash.GetDeviceInfo();
            return flash;
        }

        [Fact]
        public void ListsPortsOfAToolType()
        {
            using var flash = new Flash();
            // The ComPort list has two entries in a fixed order: COM1 enabled, and COM2 listed but
            // disabled.
            var ports = flash.GetCommList(CommType.ComPort).ToList();
            Assert.Equal(new[] { "COM1", "COM2" }, ports.Select(p => p.Name));
            Assert.True(ports[0].Enable);
            Assert.False(ports[1].Enable);
            Assert.NotEmpty(ports[0].Description);
            // A tool type with no ports yields an empty list rather than an exception.
            Assert.Empty(flash.GetCommList((CommType)2));
        }

        [Fact]
        public void OpensAndClosesATool()
        {
            var flash = new Flash();
            // Open reports success by returning true. Failures come as RfpException, as
            // UnknownOrBusyPortIsRefused shows.
            Assert.True(flash.Open(DeviceType.RL78, CommType.ComPort, "COM1", InterfaceType.Uart2, OpenFlags.None));
            Assert.True(flash.IsOpen);
            Assert.Equal("Serial tool on COM1", flash.Tool.Name);
            Assert.Equal("2 wire UART", flash.Tool.InterfaceName);
            // The COM-port tool has no firmware version, while the emulator tool opened next has
            // one.
            Assert.False(flash.Tool.HasVersion);

            // A second Open on an already open Flash succeeds, and Tool then describes the newly
            // opened tool.
            Assert.True(flash.Open(DeviceType.RL78, CommType.E2L, "E2L-SIM-0001", InterfaceType.Uart1, OpenFlags.None));
            Assert.Equal("E2 emulator Lite", flash.Tool.Name);
            Assert.Equal("E2L-SIM-0001", flash.Tool.SerialName);
            Assert.True(flash.Tool.HasVersion);
            Assert.True(flash.Tool.IsUpdated);
            Assert.Equal("0.30.20.002", flash.Tool.Version);

            // Close clears Tool to empty strings and DeviceType to None, but the object stays
            // usable until Dispose.
            flash.Close();
            Assert.False(flash.IsOpen);
            Assert.Equal("", flash.Tool.Name);
            Assert.Equal(DeviceType.None, flash.DeviceType);
            flash.Dispose();
            // After Dispose, even reading IsOpen throws ObjectDisposedException.
            Assert.Throws<ObjectDisposedException>(() => flash.IsOpen);
        }

        [Fact]
        public void UnknownOrBusyPortIsRefused()
        {
            using var flash = new Flash();
            // Three refusals, each with its own code: an unlisted port, a listed but disabled
            // port, and an unsupported device type. None of them leaves the Flash open.
            Assert.Equal(ApiErrorCode.CommNotFound, Assert.Throws<RfpException>(() => flash.Open(DeviceType.RX, CommType.ComPort, "COM9", InterfaceType.Uart2, OpenFlags.None)).ErrorCode);
            Assert.Equal(ApiErrorCode.CommAlreadyUsed, Assert.Throws<RfpException>(() => flash.Open(DeviceType.RL78, CommType.ComPort, "COM2", InterfaceType.Uart2, OpenFlags.None)).ErrorCode);
            Assert.Equal(ApiErrorCode.UnsupportedDevice, Assert.Throws<RfpException>(() => flash.Open(DeviceType.DA, CommType.ComPort, "COM1", InterfaceType.Uart2, OpenFlags.None)).ErrorCode);
            Assert.False(flash.IsOpen);
        }

        [Fact]
        public void PowerAndModePins()
        {
            using var flash = new Flash();
            flash.Open(DeviceType.RL78, CommType.E2, "E2-SIM-0001", InterfaceType.Uart1, OpenFlags.None);
            // 3.3 V is accepted, while 9.0 V raises BadVoltage.
            Assert.True(flash.SetPowerSupply(3.3));
            Assert.Equal(ApiErrorCode.BadVoltage, Assert.Throws<RfpException>(() => flash.SetPowerSupply(9.0)).ErrorCode);
            Assert.True(flash.SetModePin(new UserPort(PortLevel.Low, PortLevel.High)));
        }

        [Fact]
        public void ConnectAsksForTheIDAndRefusesAWrongOne()
        {
            using var flash = new Flash();
            flash.Open(DeviceType.RH850, CommType.E2, "E2-SIM-0001", InterfaceType.Uart1, OpenFlags.None);
            using var info = new HexBuffer();
            // Neither SetConnectInfo nor an OnQueryID handler has supplied an ID, so the RH850
            // device refuses with DevAuthentication.
            Assert.Equal(ApiErrorCode.DevAuthentication, Assert.Throws<RfpException>(() => flash.Connect(ModeEntryType.Default, 0, ConnectFlags.None, info)).ErrorCode);

            var asked = new List<QueryIDEventArgs>();
            // The handler is told the ID type and size the device expects. It answers by setting
            // e.ID and returning 0, and it is asked once during this Connect.
            flash.OnQueryID += (_, e) => { asked.Add(e); e.ID = DeviceID; return 0; };
            Assert.True(flash.Connect(ModeEntryType.Default, 0, ConnectFlags.None, info));
            Assert.Equal(SecurityType.ID, asked.Single().IDType);
            Assert.Equal(32, asked.Single().IDSize);

            using var forced = new Flash();
            forced.Open(DeviceType.RH850, CommType.E2, "E2-SIM-0001", InterfaceType.Uart1, OpenFlags.None);
            var warnings = new List<ApiWarningCode>();
            forced.OnFlashWarning += (_, e) => warnings.Add(e.WarningCode);
            // ForceConnect lets Connect succeed without any ID. The mismatch is reported as a
            // single IDMismatch warning instead of an exception.
            Assert.True(forced.Connect(ModeEntryType.Default, 0, ConnectFlags.ForceConnect, info));
            Assert.Equal(new[] { ApiWarningCode.IDMismatch }, warnings);
            // The RH850 connection reports no default initial baud rate and leaves the value at 0,
            // unlike RL78HasDefaultBaudrates.
            Assert.False(flash.HasDefaultInitialBaudrate());
            Assert.Equal(0, flash.DefaultInitialBaudrate);
        }

        [Fact]
        public void ConnectTakesTheIDGivenBeforehand()
        {
            using var flash = OpenAndConnect(DeviceType.RH850);
            // The device name is available because OpenAndConnect already called GetDeviceInfo.
            Assert.Equal("R7F70SIM", flash.Device.DeviceName);
        }

        [Fact]
        public void RL78HasDefaultBaudrates()
        {
            using var flash = OpenAndConnect(DeviceType.RL78, baudrate: 1000000);
            Assert.True(flash.HasDefaultInitialBaudrate());
            Assert.Equal(1000000, flash.DefaultInitialBaudrate);
            // After connecting at 1000000, a reconnect at 1234 baud is refused with BadBaudrate.
            Assert.Equal(ApiErrorCode.BadBaudrate, Assert.Throws<RfpException>(() => flash.Connect(ModeEntryType.Default, 1234, ConnectFlags.None, new HexBuffer())).ErrorCode);
        }

        [Fact]
        public void ClockAndBaudrate()
        {
            using var flash = OpenAndConnect(DeviceType.RH850);
            // RH850 requires clock setup, with an input range whose minimum is 8000000. 16000000
            // is accepted, while 100 raises DevOscClock.
            flash.GetClockInfo(out ClockInfo clock);
            Assert.True(clock.IsSetupRequired);
            Assert.Equal(8000000, clock.InputClock.Min);
            Assert.True(clock.HasRangeInputClock);
            Assert.True(flash.SetupClock(16000000));
            Assert.Equal(ApiErrorCode.DevOscClock, Assert.Throws<RfpException>(() => flash.SetupClock(100)).ErrorCode);

            // The method returns the supported rates, and through info it gives the default rate,
            // the range and a CpuClock. CpuClock matches the 16000000 passed to SetupClock above.
            var rates = flash.GetBaudrateInfo(out BaudrateInfo info).ToList();
            Assert.Equal(new[] { 115200, 500000, 1000000, 2000000 }, rates);
            Assert.Equal(115200, info.DefaultBaudrate);
            Assert.Equal(2000000, info.BaudrateRange.Max);
            Assert.Equal(16000000, info.CpuClock);
            // 500000 is one of the listed rates and is accepted; 12345 is not listed and is
            // refused.
            Assert.True(flash.SetupBaudrate(500000));
            Assert.Equal(ApiErrorCode.BadBaudrate, Assert.Throws<RfpException>(() => flash.SetupBaudrate(12345)).ErrorCode);
        }

        [Fact]
        public void DeviceCallsBeforeConnectAreRefused()
        {
            using var flash = new Flash();
            flash.Open(DeviceType.RH850, CommType.E2, "E2-SIM-0001", InterfaceType.Uart1, OpenFlags.None);
            // Opening alone loads no device information. Until Connect has run, Device throws
            // InvalidOperationException and GetDeviceInfo throws ArgumentException.
            Assert.Throws<InvalidOperationException>(() => flash.Device);
            Assert.Throws<ArgumentException>(() => flash.GetDeviceInfo());
        }

        [Fact]
        public void RH850DeviceInformation()
        {
            using var flash = OpenAndConnect(DeviceType.RH850);
            var device = flash.Device;
            // The IDSize of 32 matches the length of DeviceID. The protect and option kinds are
            // compared in the order the device lists them.
            Assert.Equal(ProtocolType.RH850_2B, device.Protocol);
            Assert.True(device.HasSwasRecover);
            Assert.Equal(32, device.IDSize);
            Assert.Equal(SumTypes.Crc32, device.DefaultChecksumType);
            Assert.Equal(new[] { ProtectFlags.IDAuthentication, ProtectFlags.Erase, ProtectFlags.Write, ProtectFlags.Read, ProtectFlags.Connect }, device.SupportedProtectFlags);
            Assert.Equal(new[] { OptionDataType.Protect, OptionDataType.OptionByte, OptionDataType.OptionByteEx, OptionDataType.ID, OptionDataType.Cfpw, OptionDataType.Dfpw }, device.SupportedFlashOptions);
            // Both messages come back as lines: a heading followed by entries indented by four
            // spaces.
            Assert.Equal(new[] { "Signature:", "    Device: R7F70SIM", "    Boot Firmware Version: V3.00", "    Device Unique ID: 00112233445566778899AABBCCDDEEFF", "    Device Code: RH850-SIM" }, flash.GetSignatureMessage());
            Assert.Equal(new[] { "Memory Info:", "    00000000 - 0001FFFF: Code Flash 1 (Block Size: 8 KB)", "    FF200000 - FF207FFF: Data Flash 1 (Block Size: 64)" }, flash.GetMemorySizeMessage());
            // The checksum unit at 0x100 is 1 here but 4 on the RL78 device.
            Assert.Equal(1, device.Memory.GetCheckSumUnitSize(0x100));
        }

        [Fact]
        public void RL78DeviceInformation()
        {
            using var flash = OpenAndConnect(DeviceType.RL78, CommType.ComPort);
            var device = flash.Device;
            Assert.True(device.HasAccessWindowFlags);
            // RL78 reports a smaller set of protect flags than RH850, including BootArea, which
            // RH850 does not list.
            Assert.Equal(new[] { ProtectFlags.Erase, ProtectFlags.Write, ProtectFlags.BootArea }, device.SupportedProtectFlags);
            Assert.Equal(new[] { OptionDataType.Protect, OptionDataType.AccessWindow, OptionDataType.AccessWindowFlags, OptionDataType.ReadProtection, OptionDataType.ReadProtectionFlags, OptionDataType.ExtraOption, OptionDataType.ExtraOptionFlags }, device.SupportedFlashOptions);
            // Index 1 skips the heading line of the memory message.
            Assert.Equal("    00000000 - 0000FFFF: Code Flash (Block Size: 1 KB)", flash.GetMemorySizeMessage()[1]);
            Assert.Equal(4, device.Memory.GetCheckSumUnitSize(0x100));
            // A range inside 0xF1000 to 0xF1FFF maps to the Data1 area.
            Assert.Equal(AreaType.Data1, device.Memory.GetAreaType(new AddressRange(0xF1000, 0xF1FFF)));
        }

        [Fact]
        public void ConnectEventsArriveInOrderAndCanBeSilenced()
        {
            using var flash = new Flash();
            flash.Open(DeviceType.RH850, CommType.E2, "E2-SIM-0001", InterfaceType.Uart1, OpenFlags.None);
            flash.SetConnectInfo(SecurityType.ID, DeviceID);
            var seen = new List<string>();
            // Each handler records its event as a string so the whole order can be compared at
            // once. The progress handler must return a value, 0 here.
            flash.OnFlashBegin += (_, e) => seen.Add($"begin {e.Process}");
            flash.OnFlashLogMessage += (_, e) => seen.Add($"message {e.Message}");
            flash.OnFlashProgressChanged += (_, e) => { seen.Add($"progress {e.Progress}"); return 0; };
            flash.OnFlashEnd += (_, e) => seen.Add($"end {e.Process}");
            // Driver events carry the raw bytes. The two sends are 1 and 33 bytes long, and each
            // reply echoes the first byte of its send.
            flash.OnDriverSendToDevice += (_, e) => seen.Add($"send {e.Data[0]:X2} {e.Data.Length}");
            flash.OnDriverRecvFromDevice += (_, e) => seen.Add($"recv {e.Data[0]:X2}");
            using var info = new HexBuffer();
            flash.Connect(ModeEntryType.Default, 0, ConnectFlags.None, info);
            // One connect yields begin, a log message, two send/receive exchanges, a second
            // message, progress 100 and end, in that order.
            Assert.Equal(new[] { "begin Connect", "message Connecting to the device.", "send 00 1", "recv 00", "send 15 33", "recv 15", "message Connected.", "progress 100", "end Connect" }, seen);

            seen.Clear();
            // SuppressInformationEvent drops the begin, message, progress and end events but keeps
            // the driver send and receive events.
            flash.SuppressInformationEvent = true;
            flash.Connect(ModeEntryType.Default, 0, ConnectFlags.None, info);
            Assert.Equal(new[] { "send 00 1", "recv 00", "send 15 33", "recv 15" }, seen);
        }

        [Fact]
        public void RangeLogMessageNamesTheArea()
        {
            using var flash = OpenAndConnect(DeviceType.RH850);
            // The bracketed area name is padded to a fixed width and followed by the range as two
            // eight-digit hex addresses. A single address is shown when start equals end, and
            // nothing follows when no range is given. The area is either passed in or looked up
            // from the address.
            Assert.Equal("  [Code Flash 1]       00000000 - 000000FF", Messages.RangeLogMessage(flash, AreaType.Code1, new AddressRange(0, 0xFF)));
            Assert.Equal("  [Data Flash 1]       FF200010", Messages.RangeLogMessage(flash, new AddressRange(0xFF200010, 0xFF200010)));
            Assert.Equal("  [Data Flash 1]      ", Messages.RangeLogMessage(flash, AreaType.Data1));
        }

        [Fact]
        public void RangesAlignAndSplitAgainstTheMemoryMap()
        {
            using var flash = OpenAndConnect(DeviceType.RL78, CommType.ComPort);
            var device = flash.Device;
            // Erase blocks here are 1 KB (0x400). So 0x10–0x20 widens to 0x0–0x3FF, 0x500 widens
            // to 0x400–0x7FF, and the two adjacent blocks merge into 0x0–0x7FF.
            Assert.Equal(new[] { new AddressRange(0, 0x7FF) }, new[] { new AddressRange(0x10, 0x20), new AddressRange(0x500, 0x500) }.AlignEraseUnit(device));
            // In code flash the start rounds down and the end rounds up to a 4-byte unit, so
            // 0x11–0x21 becomes 0x10–0x23. The single byte at 0xF1001 is left as it is.
            Assert.Equal(new[] { new AddressRange(0x10, 0x23), new AddressRange(0xF1001, 0xF1001) }, new[] { new AddressRange(0x11, 0x21), new AddressRange(0xF1001, 0xF1001) }.AlignWriteUnit(device));
            // Code flash ends at 0xFFFF, so the range is cut there. The remainder,
            // 0x10000–0xF1010, stays as one piece.
            Assert.Equal(new[] { new AddressRange(0xFF00, 0xFFFF), new AddressRange(0x10000, 0xF1010) }, new[] { new AddressRange(0xFF00, 0xF1010) }.SplitByArea(device.Memory));
        }
    }
}
