/*
 * Maps the programmer's enum values to the labels shown to users, and answers membership questions
 * about file types, device families and memory areas. Every DisplayName overload is a switch
 * expression: a value without an arm, including the None members where the enum has them, throws
 * ArgumentOutOfRangeException instead of yielding a label, so a new enum member needs a new arm
 * here. SupportsRangeCheckSum follows the same rule. The Is* predicates instead group members with
 * `is ... or ...` patterns and return false for anything not listed, so a new member falls outside
 * every group until it is added. Messages builds its log lines from these labels.
 */
using System;

namespace CaltaTor.FlashProgrammer
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Label for the connection method to the programming tool; each listed member has its own
        /// text and any other value throws.
        /// </summary>
        public static string DisplayName(this CommType value)
        {
            return value switch
            {
                CommType.ComPort => "COM port",
                CommType.Usb => "USB Direct",
                CommType.E1 => "E1 emulator",
                CommType.E20 => "E20 emulator",
                CommType.E2 => "E2 emulator",
                CommType.E2L => "E2 emulator Lite",
                CommType.JLink => "J-Link",
                _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
            };
        }

        /// <summary>
        /// Label for the wire protocol to the target; the two UART members differ only in the wire
        /// count in their text.
        /// </summary>
        public static string DisplayName(this InterfaceType value)
        {
            return value switch
            {
                InterfaceType.Uart1 => "1 wire UART",
                InterfaceType.Uart2 => "2 wire UART",
                InterfaceType.Csi => "CSI",
                InterfaceType.Usb => "USB",
                InterfaceType.Fine => "FINE",
                InterfaceType.Swd => "SWD",
                _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
            };
        }

        /// <summary>
        /// Most labels repeat the member name unchanged; only the three OEM members differ, with
        /// the underscore suffix shown in parentheses, e.g. OEM_PL2 becomes "OEM(PL2)".
        /// </summary>
        public static string DisplayName(this DlmStateType value)
        {
            return value switch
            {
                DlmStateType.BLANK => "BLANK",
                DlmStateType.CM => "CM",
                DlmStateType.SSD => "SSD",
                DlmStateType.NSECSD => "NSECSD",
                DlmStateType.DPL => "DPL",
                DlmStateType.LCK_DBG => "LCK_DBG",
                DlmStateType.LCK_BOOT => "LCK_BOOT",
                DlmStateType.RMA_REQ => "RMA_REQ",
                DlmStateType.RMA_ACK => "RMA_ACK",
                DlmStateType.RMA_RET => "RMA_RET",
                DlmStateType.OEM_PL2 => "OEM(PL2)",
                DlmStateType.OEM_PL1 => "OEM(PL1)",
                DlmStateType.OEM_PL0 => "OEM(PL0)",
                _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
            };
        }

        /// <summary>
        /// Returns true for Crc32, Sub16 and Add16 and false for Add32 and Crc16. None, and any
        /// unlisted value, throws rather than returning false, so callers must rule out None before
        /// asking.
        /// </summary>
        public static bool SupportsRangeCheckSum(this SumTypes type) => type switch
        {
            SumTypes.Add32 => false,
            SumTypes.Crc32 => true,
            SumTypes.Sub16 => true,
            SumTypes.Add16 => true,
            SumTypes.Crc16 => false,
            SumTypes.None => throw new ArgumentOutOfRangeException(nameof(type), type, null),
            _ => throw new ArgumentOutOfRangeException(nameof(type), type, null)
        };

        /// <summary>
        /// Progress text for each operation step. Write and EraseWrite share the same text, so the
        /// log does not tell them apart. None throws like any unknown value.
        /// </summary>
        public static string DisplayName(this EventProcessType eventType)
        {
            return eventType switch
            {
                EventProcessType.Open => "Connecting the tool",
                EventProcessType.Connect => "Connecting the target device",
                EventProcessType.Setup => "Setting the target device",
                EventProcessType.BlankCheck => "Checking the blank status of target device",
                EventProcessType.Erase => "Erasing the target device",
                EventProcessType.Write => "Writing data to the target device",
                EventProcessType.EraseWrite => "Writing data to the target device",
                EventProcessType.Read => "Reading data from the device",
                EventProcessType.Checksum => "Calculating checksum of the device",
                EventProcessType.Verify => "Verifying data on the target device",
                EventProcessType.EraseChip => "Erasing the all device data and clear configuration",
                EventProcessType.Close => "Disconnecting the tool",
                EventProcessType.None => throw new ArgumentOutOfRangeException(nameof(eventType), eventType, null),
                _ => throw new ArgumentOutOfRangeException(nameof(eventType), eventType, null)
            };
        }

        /// <summary>
        /// The key members (BlankKey through AL1Key) and ID, Cfpw and Dfpw carry the same text as
        /// the matching SecurityType labels below, so a label change should be made in both
        /// overloads.
        /// </summary>
        public static string DisplayName(this OptionDataType value)
        {
            return value switch
            {
                OptionDataType.OptionByte => "Option Bytes",
                OptionDataType.OptionByteEx => "Extended Option Bytes",
                OptionDataType.AccessWindow => "Access Window",
                OptionDataType.AccessWindowFlags => "Access Window Flags",
                OptionDataType.Protect => "Security Flags",
                OptionDataType.ID => "ID Code",
                OptionDataType.Cfpw => "Code Flash Password",
                OptionDataType.Dfpw => "Data Flash Password",
                OptionDataType.LockBit => "Lock-Bit",
                OptionDataType.Otp => "OTP",

                OptionDataType.Dlm => "DLM State",
                OptionDataType.Boundary => "Boundary",
                OptionDataType.BlankKey => "BLANK Key",
                OptionDataType.SecKey => "SECDBG Key",
                OptionDataType.NonSecKey => "NONSECDBG Key",
                OptionDataType.RmaKey => "RMA Key",
                OptionDataType.RmaAckKey => "RMA_ACK Key",
                OptionDataType.AL2Key => "AL2 Key",

                OptionDataType.Security => "Security",

                OptionDataType.ReadProtection => "Read Prohibited Area",
                OptionDataType.ReadProtectionFlags => "Read Prohibited Area Flags",

                OptionDataType.ExtraOption => "Extra Option",
                OptionDataType.ExtraOptionFlags => "Extra Option Flags",

                OptionDataType.BTBLS => "BTBLS",
                OptionDataType.BTBLSFlags => "BTBLS Flags",

                OptionDataType.AL1Key => "AL1 Key",
                OptionDataType.OemRootKey0 => "OEM Root Key 0",
                OptionDataType.OemRootKey1 => "OEM Root Key 1",
                OptionDataType.OemRootKey2 => "OEM Root Key 2",
                OptionDataType.OemRootKey3 => "OEM Root Key 3",
                OptionDataType.OemRootKeyFlags => "OEM Root Key Flags",
                OptionDataType.OptionLockBit => "Lock-Bit for Option",
                OptionDataType.ArcConfig => "ARC Configuration",
                OptionDataType.KeyCertificate => "Key Certificate",
                OptionDataType.CodeCertificate => "Code Certificate",
                OptionDataType.CpuFlags => "CPU Flags",

                _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
            };
        }

        /// <summary>
        /// Covers the ID codes and the key members; the key labels match the OptionDataType
        /// overload above. None throws.
        /// </summary>
        public static string DisplayName(this SecurityType value)
        {
            return value switch
            {
                SecurityType.ID => "ID Code",
                SecurityType.Cfpw => "Code Flash Password",
                SecurityType.Dfpw => "Data Flash Password",
                SecurityType.OcdID => "OCD ID",
                SecurityType.DataFlashID => "Data Flash ID",
                SecurityType.CTestID => "C-TEST ID",
                SecurityType.RHSifID => "RHSIF ID",
                SecurityType.CustomerID => "Customer ID",
                SecurityType.CustomerIDB => "Customer ID B",
                SecurityType.CustomerIDC => "Customer ID C",

                SecurityType.BlankKey => "BLANK Key",
                SecurityType.SecKey => "SECDBG Key",
                SecurityType.NonSecKey => "NONSECDBG Key",
                SecurityType.RmaKey => "RMA Key",
                SecurityType.RmaAckKey => "RMA_ACK Key",
                SecurityType.AL2Key => "AL2 Key",
                SecurityType.AL1Key => "AL1 Key",

                SecurityType.None => throw new ArgumentOutOfRangeException(nameof(value), value, null),
                _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
            };
        }

        /// <summary>
        /// Labels describe the effect of setting each flag: most read "Disable ...", but
        /// IDAuthentication and IcuS read "Enable ...". The switch matches exact member values
        /// only, so any value that is not one of the listed members throws.
        /// </summary>
        public static string DisplayName(this ProtectFlags value)
        {
            return value switch
            {
                ProtectFlags.Erase => "Disable Block Erase",
                ProtectFlags.Write => "Disable Program",
                ProtectFlags.Read => "Disable Read",
                ProtectFlags.IDAuthentication => "Enable ID Code Authentication",
                ProtectFlags.BootArea => "Disable Rewriting boot cluster",
                ProtectFlags.ChipErase => "Disable Chip Erase",
                ProtectFlags.IcuS => "Enable ICU-S",
                ProtectFlags.Connect => "Disable Connection",
                ProtectFlags.TestMode => "Disable Test Mode",
                ProtectFlags.AuthLevel1 => "Disable Authentication with AL1 key",
                ProtectFlags.AuthLevel2 => "Disable Authentication with AL2 key",
                ProtectFlags.LockBootTransition => "Disable LCK_BOOT Transition",

                _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
            };
        }

        /// <summary>
        /// Rpi and RpiSecure are the two Rpi types; RpiSecure is also counted as secure below.
        /// </summary>
        public static bool IsRpiFileType(this FileType type) => type is FileType.Rpi or FileType.RpiSecure;
        /// <summary>
        /// Image types are Hcu, Rpi, RpiSecure, RpeImage and RpeSecure; Sfp is secure but not an
        /// image type.
        /// </summary>
        public static bool IsImageFileType(this FileType type) => type is FileType.Hcu or FileType.Rpi or FileType.RpiSecure or FileType.RpeImage or FileType.RpeSecure;
        /// <summary>
        /// Single-use types are the secure ones (Sfp, RpiSecure, RpeSecure) plus Hcu and RpeImage.
        /// Checked against IsImageFileType, Rpi is the only image type that is not single-use.
        /// </summary>
        public static bool IsSingleUseOnlyFileType(this FileType type) => type.IsSecureFileType() || type is FileType.Hcu or FileType.RpeImage;
        public static bool IsSecureFileType(this FileType type) => type is FileType.Sfp or FileType.RpiSecure or FileType.RpeSecure;

        /// <summary>
        /// Groups four device types under the RL78 family, TOUCHIC among them.
        /// </summary>
        public static bool IsRL78Family(this DeviceType type) => type is DeviceType.RL78 or DeviceType.RL78LowPin or DeviceType.RL78C or DeviceType.TOUCHIC;

        /// <summary>
        /// The area groups below each match only the numbered members listed (for example Code1 to
        /// Code4); any other area, such as a user boot area, returns false here.
        /// </summary>
        public static bool IsCodeFlash(this AreaType area) => area is AreaType.Code1 or AreaType.Code2 or AreaType.Code3 or AreaType.Code4;
        public static bool IsDataFlash(this AreaType area) => area is AreaType.Data1 or AreaType.Data2 or AreaType.Data3 or AreaType.Data4;
        /// <summary>
        /// Only ExtraData1 counts; it is not part of IsDataFlash, so Data1–Data4 and ExtraData1 are
        /// tested separately.
        /// </summary>
        public static bool IsExtraDataFlash(this AreaType area) => area is AreaType.ExtraData1;
        public static bool IsUserBoot(this AreaType area) => area is AreaType.UserBoot1 or AreaType.UserBoot2;
        public static bool IsConfigArea(this AreaType area) => area is AreaType.Config1 or AreaType.Config2 or AreaType.Config3 or AreaType.Config4;
        public static bool IsSecurityArea(this AreaType area) => area is AreaType.Security;
        public static bool IsBlockProtection(this AreaType area) => area is AreaType.BlockProtection1 or AreaType.BlockProtection2 or AreaType.BlockProtection3 or AreaType.BlockProtection4;
    }
}
