/*
 * Extension methods that turn driver enum values into the labels shown to users and answer
 * classification questions about them. The DisplayName overloads and the two checksum helpers are
 * strict switches. Only the listed members map to a result, and None or any other value, including
 * an undefined number or a combination of members, throws ArgumentOutOfRangeException. The
 * AreaType, DeviceType and FileType predicates instead return false for anything unlisted.
 * MemoryInfo uses the area predicates and IsRL78Family to decide area names and which areas allow
 * blank check and checksum.
 */
using System;

namespace Elmerex.FlashProgrammer.Common
{
    /// <summary>
    /// 列挙型(Enum)の拡張クラス
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// ツールの種類を文字列で取得します。
        /// </summary>
        public static string DisplayName(this CommType value)
        {
            // Each tool kind has its own label. A value not listed here throws rather than getting
            // a fallback text.
            switch (value)
            {
                case CommType.ComPort: return "COM port";
                case CommType.Usb: return "USB Direct";
                case CommType.E1: return "E1 emulator";
                case CommType.E20: return "E20 emulator";
                case CommType.E2: return "E2 emulator";
                case CommType.E2L: return "E2 emulator Lite";
                case CommType.JLink: return "J-Link";
                default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        /// <summary>
        /// セルフプログラミングのインターフェースを文字列で取得します。
        /// </summary>
        public static string DisplayName(this InterfaceType value)
        {
            switch (value)
            {
                // The two UART entries differ only in wire count in their labels.
                // ToolInfo.HasSpeed treats every interface here except Usb as having a speed
                // setting.
                case InterfaceType.Uart1: return "1 wire UART";
                case InterfaceType.Uart2: return "2 wire UART";
                case InterfaceType.Csi: return "CSI";
                case InterfaceType.Usb: return "USB";
                case InterfaceType.Fine: return "FINE";
                default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }
        
        /// <summary>
        /// DLM状態を文字列で取得します。
        /// </summary>
        public static string DisplayName(this DlmStateType value)
        {
            switch (value)
            {
                // Several labels add an underscore that the member name lacks. For example, LCKDBG
                // shows as "LCK_DBG" and RMAACK as "RMA_ACK".
                case DlmStateType.BLANK: return "BLANK";
                case DlmStateType.CM: return "CM";
                case DlmStateType.SSD: return "SSD";
                case DlmStateType.NSECSD: return "NSECSD";
                case DlmStateType.DPL: return "DPL";
                case DlmStateType.LCKDBG: return "LCK_DBG";
                case DlmStateType.LCKBOOT: return "LCK_BOOT";
                case DlmStateType.RMAREQ: return "RMA_REQ";
                case DlmStateType.RMAACK: return "RMA_ACK";
                default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        /// <summary>
        /// 範囲チェックサム機能が対応しているか取得します。
        /// </summary>
        public static bool SupportsRangeCheckSum(this SumTypes type)
        {
            switch (type)
            {
                // Of the four known kinds, only Crc32 and Sub16 support range checksums. Add32 and
                // Crc16 return false rather than throwing.
                case SumTypes.Add32: return false;
                case SumTypes.Crc32: return true;
                case SumTypes.Sub16: return true;
                case SumTypes.Crc16: return false;
                // None has no result of its own and falls into the default, so asking about None
                // throws.
                case SumTypes.None: 
                default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// チェックサムのサイズを取得します。
        /// </summary>
        /// <param name="type">チェックサムサイズが知りたいチェックサムの種類</param>
        public static int CheckSumSize(this SumTypes type)
        {
            switch (type)
            {
                // Each result matches the bit width in the kind's name divided by 8: the 32-bit
                // kinds give 32 / 8 = 4 and the 16-bit kinds give 16 / 8 = 2.
                case SumTypes.Add32: return 4;
                case SumTypes.Crc32: return 4;
                case SumTypes.Sub16: return 2;
                case SumTypes.Crc16: return 2;
                // None throws here as well, so callers must rule out SumTypes.None before asking
                // for a size.
                case SumTypes.None:
                default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// チェックサムの種類を文字列で取得します。
        /// </summary>
        public static string DisplayName(this SumTypes type)
        {
            switch (type)
            {
                case SumTypes.Add32: return "32bit additive";
                case SumTypes.Crc32: return "CRC-32";
                case SumTypes.Sub16: return "16bit subtractive";
                case SumTypes.Crc16: return "CRC-16";
                // None throws for labels too, so a display of "no checksum" has to be handled by
                // the caller.
                case SumTypes.None:
                default: throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// 処理IDを文字列で取得します。
        /// </summary>
        public static string DisplayName(this EventProcessType eventType)
        {
            switch (eventType)
            {
                // Open and Close describe the tool connection, while Connect describes the
                // connection to the target device.
                case EventProcessType.Open: return "Connecting the tool";
                case EventProcessType.Connect: return "Connecting the target device";
                case EventProcessType.Setup: return "Setting the target device";
                case EventProcessType.BlankCheck: return "Checking the blank status of target device";
                case EventProcessType.Erase: return "Erasing the target device";
                case EventProcessType.Write: return "Writing data to the target device";
                // EraseWrite shares Write's label, so the two processes look the same in progress
                // text.
                case EventProcessType.EraseWrite: return "Writing data to the target device";
                case EventProcessType.Read: return "Reading data from the device";
                case EventProcessType.Checksum: return "Calculating checksum of the device";
                case EventProcessType.Verify: return "Verifying data on the target device";
                case EventProcessType.EraseChip: return "Erasing the all device data and clear configuration";
                case EventProcessType.Close: return "Disconnecting the tool";
                // FlashEventArgs casts raw process IDs into this enum, so an ID outside these
                // cases only fails when its label is requested.
                case EventProcessType.None:
                default: throw new ArgumentOutOfRangeException(nameof(eventType), eventType, null);
            }
        }

        /// <summary>
        /// 付加情報の種類を文字列で取得します。
        /// </summary>
        public static string DisplayName(this OptionDataType value)
        {
            switch (value)
            {
                case OptionDataType.OptionByte: return "Option Bytes";
                case OptionDataType.OptionByteEx: return "Extended Option Bytes";
                case OptionDataType.AccessWindow: return "Access Window";
                case OptionDataType.AccessWindowFlags: return "Access Window Flags";
                case OptionDataType.Protect: return "Security Flags";
                case OptionDataType.ID: return "ID Code";
                case OptionDataType.Cfpw: return "Code Flash Password";
                case OptionDataType.Dfpw: return "Data Flash Password";
                case OptionDataType.LockBit: return "Lock-Bit";
                case OptionDataType.Otp: return "OTP";
                case OptionDataType.Dlm: return "DLM State";
                case OptionDataType.Boundary: return "Boundary";
                case OptionDataType.BlankKey: return "BLANK Key";
                case OptionDataType.SecKey: return "SECDBG Key";
                case OptionDataType.NonSecKey: return "NONSECDBG Key";
                case OptionDataType.RmaKey: return "RMA Key";
                case OptionDataType.RmaAckKey: return "RMA_ACK Key";
                case OptionDataType.Security: return "Security";
                case OptionDataType.ReadProtection: return "Read Prohibited Area";
                case OptionDataType.ReadProtectionFlags: return "Read Prohibited Area Flags";
                case OptionDataType.ExtraOption: return "Extra Option";
                case OptionDataType.ExtraOptionFlags: return "Extra Option Flags";
                // None and any unlisted value throw.
                case OptionDataType.None:
                default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        /// <summary>
        /// セキュリティフラグの区分の種類を文字列で取得します。
        /// </summary>
        public static string DisplayName(this SecurityType value)
        {
            switch (value)
            {
                // ID, Cfpw, Dfpw and the five debug keys produce the same labels here as in the
                // OptionDataType overload.
                case SecurityType.ID: return "ID Code";
                case SecurityType.Cfpw: return "Code Flash Password";
                case SecurityType.Dfpw: return "Data Flash Password";
                case SecurityType.OcdID: return "OCD ID";
                case SecurityType.DataFlashID: return "Data Flash ID";
                case SecurityType.CTestID: return "C-TEST ID";
                case SecurityType.RHSifID: return "RHSIF ID";
                case SecurityType.CustomerID: return "Customer ID";
                case SecurityType.CustomerIDB: return "Customer ID B";
                case SecurityType.CustomerIDC: return "Customer ID C";
                case SecurityType.SvrParam: return "SVR Parameter";
                case SecurityType.BlankKey: return "BLANK Key";
                case SecurityType.SecKey: return "SECDBG Key";
                case SecurityType.NonSecKey: return "NONSECDBG Key";
                case SecurityType.RmaKey: return "RMA Key";
                case SecurityType.RmaAckKey: return "RMA_ACK Key";
                // None and any unlisted value throw.
                case SecurityType.None:
                default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        public static string DisplayName(this ProtectFlags value)
        {
            // Each case matches exactly one flag value. A combined value, such as Erase together
            // with Write, matches no case and throws, so flags have to be labelled one at a time.
            switch (value)
            {
                case ProtectFlags.Erase: return "Disable Block Erase";
                case ProtectFlags.Write: return "Disable Program";
                case ProtectFlags.Read: return "Disable Read";
                case ProtectFlags.IDAuthentication: return "Enable ID Code Authentication";
                case ProtectFlags.BootArea: return "Disable Rewriting boot cluster";
                case ProtectFlags.ChipErase: return "Disable Chip Erase";
                case ProtectFlags.IcuS: return "Enable ICU-S";
                case ProtectFlags.Connect: return "Disable Connection";
                default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
            }
        }

        /// <summary>
        /// 書込形式がイメージ形式かを取得するコードです。
        /// </summary>
        public static bool IsImageFileType(this FileType fileType)
        {
            // RpeImage counts both as an image type here and as an encrypted type below, while Rpe
            // is encrypted but not an image.
            return fileType == FileType.Hcu || fileType == FileType.Rpi || fileType == FileType.RpeImage;
        }

        /// <summary>
        /// 書込形式が暗号化形式かを取得するコードです。
        /// </summary>
        public static bool IsEncryptedFileType(this FileType fileType)
        {
            // Only Rpe and RpeImage count as encrypted, so Hcu and Rpi, though image types, return
            // false.
            return fileType == FileType.Rpe || fileType == FileType.RpeImage;
        }

        public static bool IsRL78Family(this DeviceType value)
        {
            // MemoryInfo uses this to leave area numbers out of code and data flash names for
            // these three device types.
            return value == DeviceType.RL78 || value == DeviceType.RL78LowPin || value == DeviceType.RL78C;
        }

        public static bool IsCodeFlash(this AreaType value)
        {
            // All four code flash areas count, so each passes MemoryInfo's blank-check and
            // checksum area tests.
            return value == AreaType.Code1 || value == AreaType.Code2 || value == AreaType.Code3 || value == AreaType.Code4;
        }

        public static bool IsDataFlash(this AreaType value)
        {
            // ExtraData1 counts as data flash, so MemoryInfo gives the Extended Data Area the same
            // blank-check, checksum and read-only handling as Data1 to Data4.
            return value == AreaType.Data1 || value == AreaType.Data2 || value == AreaType.Data3 || value == AreaType.Data4 || value == AreaType.ExtraData1;
        }

        public static bool IsUserBoot(this AreaType value)
        {
            return value == AreaType.UserBoot1 || value == AreaType.UserBoot2;
        }

        public static bool IsConfigArea(this AreaType value)
        {
            // Only AreaType.Config matches, so Config1 to Config4 return false.
            return value == AreaType.Config;
        }

        public static bool IsSecurityArea(this AreaType value)
        {
            // Only AreaType.Security matches, which lets MemoryInfo accept it for checksum.
            return value == AreaType.Security;
        }

        public static bool IsBlockProtection(this AreaType value)
        {
            // All four block protection areas count toward checksum support in MemoryInfo.
            return value == AreaType.BlockProtection1 || value == AreaType.BlockProtection2 || value == AreaType.BlockProtection3 || value == AreaType.BlockProtection4;
        }

        public static bool IsEraseCounter(this AreaType value)
        {
            // Accepts all eight erase counters, and none of the other area predicates here accepts
            // any of them.
            return value == AreaType.EraseCounter1 || value == AreaType.EraseCounter2 || value == AreaType.EraseCounter3 || value == AreaType.EraseCounter4 ||
                   value == AreaType.EraseCounter5 || value == AreaType.EraseCounter6 || value == AreaType.EraseCounter7 || value == AreaType.EraseCounter8;
        }
    }
}
