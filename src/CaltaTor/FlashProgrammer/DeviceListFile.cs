/*
 * Loads a device list XML file and answers per-device queries from it. LoadFile checks the Header,
 * Devices and Checksum elements and the format version. It then compares the stored hex checksum
 * with the CRC32 of the header text XORed with the CRC32 of the devices text, and copies header
 * fields into properties. The query methods read `<Device>` entries from the document kept by a
 * successful load. GetDeviceList swallows failures and returns an empty list, while GetNode and
 * the methods built on it throw TypeLoadException when the file, the device or the tag is missing.
 */
using System.Xml.Linq;

namespace CaltaTor.FlashProgrammer
{
    /// <summary>
    /// デバイスリストファイルクラス
    /// </summary>
    public class DeviceListFile
    {
        /// <summary>
        /// デバイスリストのXMLドキュメント
        /// </summary>
        private XElement _xDoc;

        /// <summary>
        /// 対象製品名
        /// </summary>
        internal string TargetProduct { set; private get; }
        /// <summary>
        /// カスタマ名
        /// </summary>
        public string CustomName { set; private get; } = "";
        /// <summary>
        /// デバイスリストのリビジョン
        /// </summary>
        public int Revision { set; private get; } = 0;
        /// <summary>
        /// デバイスリストの更新日
        /// </summary>
        public string Date { internal get; set; } = "";
        /// <summary>
        /// 評価番号
        /// </summary>
        public int EvaluationNumber { set; private get; } = 0;
        /// <summary>
        /// カスタム注意喚起メッセージ
        /// </summary>
        public string CustomAttentionMessage { set; private get; } = "";

        /// <summary>
        /// アプリケーションフラグ
        /// </summary>
        [Flags]
        public enum AppFlag : uint
        {
            None = 0x0000_0000,
            /// <summary>
            /// Bit 0; set when the header's Flags text parses to a value with this bit, e.g. "1".
            /// </summary>
            Internal = 0x0000_0001,
        }
        /// <summary>
        /// アプリケーションフラグの設定
        /// </summary>
        public AppFlag Flags { set; private get; }


        /// <summary>
        /// デバイスリストをロード
        /// </summary>
        /// <param name="path">デバイスリストファイルパス</param>
        public bool LoadFile(string path)
        {
            try
            {
                // Any exception here or below, such as a missing file, malformed XML, a missing
                // required child or unparsable numbers, ends in the catch and returns false.
                XElement xDoc = XElement.Load(path);

                XElement xInfoElement = xDoc.Element("Header");
                XElement xDevicesElement = xDoc.Element("Devices");
                XElement xChecksumElement = xDoc.Element("Checksum");

                if (xInfoElement is null)
                {
                    return false;
                }

                if (xDevicesElement is null)
                {
                    return false;
                }

                if (xChecksumElement is null)
                {
                    return false;
                }

                // A missing FormatVersion element throws a NullReferenceException, which also
                // leads to false.
                if (xInfoElement.Element("FormatVersion").Value != "V1.00")
                {
                    return false;
                }

                // XElement.Value is the concatenated text of all descendants, so the checksum
                // covers text content only, not element names or attributes.
                uint headerCrc = CheckSum.CalcCRC32(xInfoElement.Value);
                uint devicesCrc = CheckSum.CalcCRC32(xDevicesElement.Value);
                uint checksum = headerCrc ^ devicesCrc;

                // The stored checksum is parsed as hexadecimal without a prefix.
                uint storedChecksum = uint.Parse(xChecksumElement.Value, System.Globalization.NumberStyles.HexNumber);

                if (checksum != storedChecksum)
                {
                    return false;
                }

                // Header properties are written one at a time from here, so a later return false
                // keeps the ones already written.
                TargetProduct = xInfoElement.Element("Version").Value;

                Revision = int.Parse(xInfoElement.Element("Revision").Value);

                Date = xInfoElement.Element("Date").Value;

                if (Date.Length == 0)
                {
                    return false;
                }

                // Optional elements reset their property to a default first, so values from an
                // earlier load do not carry over.
                EvaluationNumber = 0;

                if (xInfoElement.Element("Build") != null)
                {
                    EvaluationNumber = int.Parse(xInfoElement.Element("Build").Value);
                }

                CustomName = "";

                if (xInfoElement.Element("WS") != null)
                {
                    CustomName = xInfoElement.Element("WS").Value;
                }

                Flags = AppFlag.None;

                if (xInfoElement.Element("Flags") is not null)
                {
                    // Parsed as a decimal unsigned integer and cast straight to the flags enum.
                    Flags = (AppFlag)uint.Parse(xInfoElement.Element("Flags").Value);
                }

                CustomAttentionMessage = "";

                if (xInfoElement.Element("Message") is not null)
                {
                    CustomAttentionMessage = xInfoElement.Element("Message").Value;
                }

                // Only a file that passes every check becomes the one that later lookups read.
                _xDoc = xDoc;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// X大文字小文字無視の比較
        /// </summary>
        /// <param name="deviceNameWithX"></param>
        /// <param name="targetDeviceName"></param>
        /// <returns></returns>
        private static bool CompareStringIgnoreSrcXChar(string deviceNameWithX, string targetDeviceName)
        {
            // A lowercase 'x' in the first string is a wildcard for any character, and all other
            // characters compare case-insensitively. For example, "abxd" matches "ABcD" and
            // "abqd", but not "abc". An uppercase 'X' is not a wildcard.
            if (deviceNameWithX.Length != targetDeviceName.Length)
            {
                return false;
            }

            for (int i = 0; i < deviceNameWithX.Length; i++)
            {
                if (deviceNameWithX[i] != 'x' && char.ToLowerInvariant(deviceNameWithX[i]) != char.ToLowerInvariant(targetDeviceName[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// デバイス名からデバイスリスト内に登録されているデバイス名を取得
        /// </summary>
        /// <param name="e">対象デバイス名</param>
        /// <returns>デバイスリスト内に登録されているデバイス名</returns>
        public string FindDevice(string e)
        {
            // Entries are tried in document order, and the first pattern that matches wins.
            foreach (var item in GetDeviceList(true))
            {
                if (CompareStringIgnoreSrcXChar(item.Item2, e))
                {
                    // Returns the registered Name, not the pattern that matched.
                    return item.Item1;
                }
            }

            // An empty string signals that no entry matched.
            return "";
        }

        /// <summary>
        /// フラッシュメモリ品名リストを取得
        /// </summary>
        /// <param name="includeGroupName">グループ名も含む</param>
        /// <returns>フラッシュメモリ品名リストを返します</returns>
        public IEnumerable<(string, string)> GetDeviceList(bool includeGroupName)
        {
            List<(string, string)> list = [];

            try
            {
                XElement xDeviceList = _xDoc.Element("Devices");

                foreach (XElement dev in xDeviceList.Elements("Device"))
                {
                    string deviceKey = dev.Element("Name").Value;

                    // A device with GroupName yields one pair per comma-separated entry, each
                    // paired with the same Name; spaces around the entries are not trimmed.
                    if (includeGroupName && dev.Element("GroupName") is not null)
                    {
                        string[] groupList = dev.Element("GroupName").Value.Split(',');
                        list.AddRange(groupList.Select(s => (deviceKey, s)));
                    }
                    else
                    {
                        // Otherwise the pair's second value is DisplayName.
                        list.Add(new(deviceKey, dev.Element("DisplayName").Value));
                    }
                }

                return list;
            }
            catch (Exception)
            {
                // Any failure, including a file not yet loaded or a missing DisplayName, discards
                // the pairs collected so far.
                list.Clear();
                return list;
            }
        }

        /// <summary>
        /// ノードの値を取得
        /// </summary>
        /// <param name="deviceName">品名</param>
        /// <param name="tag">タグ</param>
        /// <returns>ノードの値を返します</returns>
        public string GetNode(string deviceName, string tag)
        {
            try
            {
                // Uses the first Device whose Name matches exactly. A missing device or tag, or an
                // unloaded file, all surface as the same TypeLoadException.
                return _xDoc.Element("Devices")
                            .Elements("Device")
                            .First(s => s.Element("Name").Value == deviceName)
                            .Element(tag).Value;
            }
            catch (Exception)
            {
                throw new TypeLoadException("Devices.xml");
            }
        }

        /// <summary>
        /// 階層構造ノードを取得
        /// </summary>
        /// <param name="deviceName">品名</param>
        /// <param name="tag">タグ</param>
        /// <returns>階層構造ノードを返します</returns>
        public IEnumerable<string> GetNodes(string deviceName, string tag)
        {
            // The node's value is read as a comma-separated list.
            return GetNode(deviceName, tag).Split(',');
        }

        /// <summary>
        /// CPU タイプ取得
        /// </summary>
        /// <param name="deviceName">品名</param>
        /// <returns>CPU タイプを返します</returns>
        public DeviceType GetDeviceType(string deviceName)
        {
            // The Type text is matched to a base-name enum and cast to DeviceType; text that does
            // not convert throws.
            if (RfpConvert.TryConvertToEnum(GetNode(deviceName, "Type"), out DeviceTypeBaseName result))
            {
                return (DeviceType)result;
            }

            throw new TypeLoadException("Devices.xml");
        }

        /// <summary>
        /// リスト単位でインターフェイスタイプを取得
        /// </summary>
        /// <param name="deviceName">品名</param>
        /// <param name="commType">通信タイプ</param>
        /// <returns>インターフェイスリストを返します</returns>
        public IEnumerable<InterfaceType> GetInterfaceList(string deviceName, CommType commType)
        {
            IEnumerable<string> interfaceList = GetNodes(deviceName, "Interface");
            List<InterfaceType> typeList = [];

            foreach (var item in interfaceList)
            {
                // Entries that do not convert to an interface type are skipped without error.
                if (RfpConvert.TryConvertToEnum(item, out InterfaceTypeBaseName interfaceType))
                {
                    typeList.Add((InterfaceType)interfaceType);
                }
            }

            // For USB the listed interfaces are ignored and Usb is the only choice.
            if (commType == CommType.Usb)
            {
                typeList.Clear();
                typeList.Add(InterfaceType.Usb);
            }

            // Filtering happens only when several interfaces are left, so a single entry passes
            // through as is.
            if (typeList.Count > 1)
            {
                if (GetDeviceType(deviceName).IsRL78Family())
                {
                    if (commType != CommType.ComPort)
                    {
                        // For RL78 devices on any tool other than a COM port, only Uart1 is kept.
                        // For example, [Uart1, Csi] with E2 gives [Uart1].
                        typeList = typeList.Where(s => s == InterfaceType.Uart1).ToList();
                    }
                }
                else
                {
                    if (commType == CommType.ComPort)
                    {
                        // For other devices on a COM port, only Uart2 is kept.
                        typeList = typeList.Where(s => s == InterfaceType.Uart2).ToList();
                    }
                }

                if (commType != CommType.E2)
                {
                    // Csi is kept only for the E2 tool.
                    typeList = typeList.Where(s => s != InterfaceType.Csi).ToList();
                }
            }

            // The filters can leave nothing, which is reported as a device list error.
            if (typeList.Empty())
            {
                throw new TypeLoadException("Devices.xml");
            }

            return typeList;
        }

        public IEnumerable<KeyValuePair<uint, string>> GetToolList(string deviceName)
        {
            IEnumerable<string> toolList = GetNodes(deviceName, "Tool");
            List<KeyValuePair<uint, string>> tools = [];

            foreach (var item in toolList)
            {
                // A tool is listed only if its name converts to a communication type and that type
                // is among the supported tools. The key is the enum's numeric value and the text
                // is its display name.
                if (RfpConvert.TryConvertToEnum(item, out CommTypeBaseName tool) && ((CommType)tool).IsAny(Api.Feature.SupportedTools))
                {
                    tools.Add(new((uint)tool, ((CommType)tool).DisplayName()));
                }
            }

            if (tools.Empty())
            {
                throw new TypeLoadException("Devices.xml");
            }

            return tools;
        }

        public ModeEntryType GetEntryType(string deviceName)
        {
            // The Entry text is converted to a mode entry type; unknown text throws like the other
            // lookups.
            if (RfpConvert.TryConvertToEnum(GetNode(deviceName, "Entry"), out ModeEntryTypeBaseName etype))
            {
                return (ModeEntryType)etype;
            }

            throw new TypeLoadException("Devices.xml");
        }
    }
}
