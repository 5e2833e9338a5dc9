/*
 * Writes a small device list XML file with a header, two devices and a checksum, then loads it
 * with DeviceListFile. The tests check name pattern lookup, node reading, device and entry types,
 * and the interface list for each tool. They also check that a bad checksum, an empty date, a
 * missing file or a bare root element are refused while the list loaded before stays usable. Each
 * test instance has its own temp file, which Dispose deletes.
 */
using System.Xml.Linq;
using Xunit;

namespace CaltaTor.FlashProgrammer.Tests
{
    public class DeviceListFileTests : IDisposable
    {
        /// <summary>
        /// The Guid keeps the files of different test instances apart.
        /// </summary>
        readonly string _path = Path.Combine(Path.GetTempPath(), $"Devices-{Guid.NewGuid():N}.xml");

        public void Dispose() => File.Delete(_path);

        /// <summary>
        /// GroupName is optional and holds comma-separated device name patterns.
        /// </summary>
        static XElement Device(string name, string display, string type, string interfaces, string tools, string entry, string group = null)
        {
            var device = new XElement("Device", new XElement("Name", name), new XElement("DisplayName", display),
                new XElement("Type", type), new XElement("Interface", interfaces), new XElement("Tool", tools), new XElement("Entry", entry));
            if (group != null) device.Add(new XElement("GroupName", group));
            return device;
        }

        /// <summary>
        /// Writes a device list whose checksum is the CRC-32 of the header text XOR that of the devices text.
        /// </summary>
        internal string WriteDeviceList(string date = "2026-12-01", bool goodChecksum = true)
        {
            var header = new XElement("Header", new XElement("FormatVersion", "V1.00"), new XElement("Version", "RFP"),
                new XElement("Revision", "3"), new XElement("Date", date), new XElement("Build", "7"));
            var devices = new XElement("Devices",
                Device("RL78_G1x", "RL78/G1x", "DEVTYPE_RL78", "IFTYPE_UART1,IFTYPE_UART2,IFTYPE_CSI", "COMMTYPE_COMPORT,COMMTYPE_E2", "MODEENTRY_DEFAULT", "R5F10xA,R5F11xB"),
                Device("RX_65", "RX65N", "DEVTYPE_RX", "IFTYPE_UART2,IFTYPE_FINE,IFTYPE_USB", "COMMTYPE_USB,COMMTYPE_COMPORT", "MODEENTRY_MANUAL"));
            // The checksum is the CRC-32 of the header's concatenated text XOR the CRC-32 of the
            // devices' concatenated text, written as eight upper-case hex digits.
            var checksum = CheckSum.CalcCRC32(header.Value) ^ CheckSum.CalcCRC32(devices.Value);
            // Flipping the lowest bit makes the checksum wrong while keeping the file well formed.
            if (!goodChecksum) checksum ^= 1;
            new XElement("DeviceList", header, devices, new XElement("Checksum", checksum.ToString("X8"))).Save(_path);
            return _path;
        }

        [Fact]
        public void LoadsListAndAnswersLookups()
        {
            var list = new DeviceListFile();
            Assert.True(list.LoadFile(WriteDeviceList()));
            // An 'x' in a group pattern matches any character, and case is ignored, so "r5f10ZA"
            // matches "R5F10xA". A longer name matches nothing, and the result is empty.
            Assert.Equal("RL78_G1x", list.FindDevice("r5f10ZA"));
            Assert.Equal("", list.FindDevice("R5F10ZAB"));
            // With true, there is one entry for each group pattern, and a device without groups
            // uses its display name. With false, there are (name, display name) pairs.
            Assert.Equal(new[] { ("RL78_G1x", "R5F10xA"), ("RL78_G1x", "R5F11xB"), ("RX_65", "RX65N") }, list.GetDeviceList(true));
            Assert.Equal(("RL78_G1x", "RL78/G1x"), list.GetDeviceList(false).First());
            Assert.Equal("RX65N", list.GetNode("RX_65", "DisplayName"));
            // A comma-separated node is split into its items.
            Assert.Equal(new[] { "IFTYPE_UART2", "IFTYPE_FINE", "IFTYPE_USB" }, list.GetNodes("RX_65", "Interface"));
            Assert.Equal(DeviceType.RL78, list.GetDeviceType("RL78_G1x"));
            Assert.Equal(ModeEntryType.Manual, list.GetEntryType("RX_65"));
        }

        [Fact]
        public void InterfaceListFollowsToolAndFamily()
        {
            var list = new DeviceListFile();
            list.LoadFile(WriteDeviceList());
            // The list depends on the tool and the device family. For the RL78 device, E2L gives
            // only Uart1, and ComPort gives Uart1 and Uart2 while dropping CSI. For the RX device,
            // ComPort keeps only Uart2, Usb keeps only Usb, and E2 keeps all three.
            Assert.Equal(new[] { InterfaceType.Uart1 }, list.GetInterfaceList("RL78_G1x", CommType.E2L));
            Assert.Equal(new[] { InterfaceType.Uart1, InterfaceType.Uart2 }, list.GetInterfaceList("RL78_G1x", CommType.ComPort));
            Assert.Equal(new[] { InterfaceType.Uart2 }, list.GetInterfaceList("RX_65", CommType.ComPort));
            Assert.Equal(new[] { InterfaceType.Usb }, list.GetInterfaceList("RX_65", CommType.Usb));
            Assert.Equal(new[] { InterfaceType.Uart2, InterfaceType.Fine, InterfaceType.Usb }, list.GetInterfaceList("RX_65", CommType.E2));
            // An unknown device name throws TypeLoadException.
            Assert.Throws<TypeLoadException>(() => list.GetNode("nothing", "Type"));
        }

        [Fact]
        public void RefusesBadChecksumAndEmptyDate()
        {
            var list = new DeviceListFile();
            Assert.False(list.LoadFile(WriteDeviceList(goodChecksum: false)));
            Assert.False(list.LoadFile(WriteDeviceList(date: "")));
            Assert.False(list.LoadFile(_path + ".missing"));
            // A rejected file leaves the list loaded before it in place.
            Assert.True(list.LoadFile(WriteDeviceList()));
            // A root element with no header, devices or checksum is refused as well.
            new XElement("DeviceList").Save(_path);
            Assert.False(list.LoadFile(_path));
            Assert.Equal("RL78_G1x", list.FindDevice("r5f10ZA"));
        }
    }
}
