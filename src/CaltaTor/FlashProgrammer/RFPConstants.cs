using CaltaTor.FlashProgrammer.Native;
using System;
using System.Runtime.InteropServices;

namespace CaltaTor.FlashProgrammer
{
    /// <summary>
    /// Define LangType enum constants.
    /// </summary>
    public enum LangType : uint
    {
        /// <summary>
        /// Automatic selection.
        /// </summary>
        Auto = 0,
        /// <summary>
        /// Use English.
        /// </summary>
        English = 1033,
        /// <summary>
        /// Use Japanese.
        /// </summary>
        Japanese = 1041,
    }

    /// <summary>
    /// Define Information callback type enum constants.
    /// </summary>
    public enum InformationEventType : uint
    {
        /// <summary>
        /// Process begin.
        /// </summary>
        Begin = 0,
        /// <summary>
        /// Process end.
        /// </summary>
        End = 1,
        /// <summary>
        /// Process progress.
        /// </summary>
        Progress = 2,
        /// <summary>
        /// Process area.
        /// </summary>
        Area = 3,
        /// <summary>
        /// Warning.
        /// </summary>
        Warning = 4,
        /// <summary>
        /// Information message.
        /// </summary>
        Message = 5,
    }

    /// <summary>
    /// Define Event enum constants.
    /// </summary>
    public enum EventProcessType : uint
    {
        /// <summary>
        /// Others.
        /// </summary>
        None = 0,
        /// <summary>
        /// Open process.
        /// </summary>
        Open = 1,
        /// <summary>
        /// Connect microcontroller process.
        /// </summary>
        Connect = 2,
        /// <summary>
        /// Setup communication process.
        /// </summary>
        Setup = 3,
        /// <summary>
        /// Blank check process.
        /// </summary>
        BlankCheck = 4,
        /// <summary>
        /// Erase process.
        /// </summary>
        Erase = 5,
        /// <summary>
        /// Write process.
        /// </summary>
        Write = 6,
        /// <summary>
        /// EraseWrite process.
        /// </summary>
        EraseWrite = 7,
        /// <summary>
        /// Read process.
        /// </summary>
        Read = 8,
        /// <summary>
        /// Checksum process.
        /// </summary>
        Checksum = 9,
        /// <summary>
        /// Verify check process.
        /// </summary>
        Verify = 10,
        /// <summary>
        /// Chip Erase process.
        /// </summary>
        EraseChip = 11,

        /// <summary>
        /// Close process.
        /// </summary>
        Close = 20,
    }

    /// <summary>
    /// Define ModeEntryType enum constants.
    /// </summary>
    public enum ModeEntryType : uint
    {
        /// <summary>
        /// Default.
        /// </summary>
        Default = (1),
        /// <summary>
        /// Manual.
        /// </summary>
        Manual = (2),
        /// <summary>
        /// Elmerex RX610.
        /// </summary>
        RX610 = (16),
        /// <summary>
        /// Elmerex RX620.
        /// </summary>
        RX620 = (17),
        /// <summary>
        /// Elmerex RH850 E1.
        /// </summary>
        RH850E1 = (32),
        /// <summary>
        /// Elmerex RH850 E2.
        /// </summary>
        RH850E2 = (33),
        /// <summary>
        /// Elmerex RH850 E2B.
        /// </summary>
        RH850E2B = (34),
    }

    /// <summary>  
    /// Define ModeEntryType base name enum constants.
    /// </summary>
    public enum ModeEntryTypeBaseName : uint
    {
        /// <summary>  
        /// Default.
        /// </summary>
        MODEENTRY_DEFAULT = (1),
        /// <summary>  
        /// Manual.
        /// </summary>
        MODEENTRY_MANUAL = (2),
        /// <summary>  
        /// Elmerex RX610.
        /// </summary>
        MODEENTRY_RX610 = (16),
        /// <summary>  
        /// Elmerex RX620.
        /// </summary>
        MODEENTRY_RX620 = (17),
        /// <summary>  
        /// Elmerex RH850 E1.
        /// </summary>
        MODEENTRY_RH850_E1 = (32),
        /// <summary>  
        /// Elmerex RH850 E2.
        /// </summary>
        MODEENTRY_RH850_E2 = (33),
        /// <summary>  
        /// Elmerex RH850 E2B.
        /// </summary>
        MODEENTRY_RH850_E2B = (34),
    }

    /// <summary>  
    /// Define InterfaceType enum constants.
    /// </summary>
    public enum InterfaceType : uint
    {
        /// <summary>  
        /// UART1.
        /// </summary>
        Uart1 = (1),
        /// <summary>  
        /// UART2.
        /// </summary>
        Uart2 = (2),
        /// <summary>  
        /// CSIH.
        /// </summary>
        Csi = (3),
        /// <summary>  
        /// USB.
        /// </summary>
        Usb = (4),
        /// <summary>  
        /// FINE.
        /// </summary>
        Fine = (5),
        /// <summary>  
        /// SWD.
        /// </summary>
        Swd = (10),
    }

    /// <summary>  
    /// Define InterfaceType base name enum constants.
    /// </summary>
    public enum InterfaceTypeBaseName : uint
    {
        /// <summary>  
        /// UART1.
        /// </summary>
        IFTYPE_UART1 = (1),
        /// <summary>  
        /// UART2.
        /// </summary>
        IFTYPE_UART2 = (2),
        /// <summary>  
        /// CSIH.
        /// </summary>
        IFTYPE_CSI = (3),
        /// <summary>  
        /// USB.
        /// </summary>
        IFTYPE_USB = (4),
        /// <summary>  
        /// FINE.
        /// </summary>
        IFTYPE_FINE = (5),
        /// <summary>  
        /// SWD.
        /// </summary>
        IFTYPE_SWD = (10),
    }

    /// <summary>
    /// Define ProtectFlags enum constants.
    /// </summary>
    [Flags]
    public enum ProtectFlags : uint
    {
        /// <summary>
        /// Unused.
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// Erase process disable.
        /// </summary>
        Erase = 0x00000001,
        /// <summary>
        /// Write process disable.
        /// </summary>
        Write = 0x00000002,
        /// <summary>
        /// Read process disable.
        /// </summary>
        Read = 0x00000004,
        /// <summary>
        /// ID authentication protect enabled.
        /// </summary>
        IDAuthentication = 0x00000008,
        /// <summary>
        /// Boot area protect enabled.
        /// </summary>
        BootArea = 0x00000010,
        /// <summary>
        /// Chip Erase process disable.
        /// </summary>
        ChipErase = 0x00000020,
        /// <summary>
        /// Force ICU-S or MCU-S mode.
        /// </summary>
        TestMode = 0x00000100,
        /// <summary>
        /// Request ICU-S Mode protect.
        /// </summary>
        IcuS = 0x00010000,
        /// <summary>
        /// Control of means to communicate.
        /// </summary>
        Connect = 0x10000000,
        /// <summary>
        /// Boot transition disable.
        /// </summary>
        LockBootTransition = 0x00100000,
        /// <summary>
        /// Authentication level2 setting.
        /// </summary>
        AuthLevel2 = 0x00200000,
        /// <summary>
        /// Authentication level1 setting.
        /// </summary>
        AuthLevel1 = 0x00400000,
    }

    /// <summary>
    /// Define OpenFlags enum constants.
    /// </summary>
    [Flags]
    public enum OpenFlags : uint
    {
        /// <summary>
        /// Unused.
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// Offline.
        /// </summary>
        Offline = 0x00000001,
        /// <summary>
        /// default clock setting.
        /// </summary>
        DefaultClock = 0x00000800,
        /// <summary>
        /// Enable COM port RTS control.
        /// </summary>
        ComResetRts = 0x01000000,
        /// <summary>
        /// Enable COM port RTS control invert.
        /// </summary>
        ComResetRtsInvert = 0x02000000,
        /// <summary>
        /// Enable COM port DTR control.
        /// </summary>
        ComResetDtr = 0x04000000,
        /// <summary>
        /// Enable COM port DTR control invert.
        /// </summary>
        ComResetDtrInvert = 0x08000000,

        /// <summary>
        /// Firmware forced update flag.
        /// </summary>
        ForceUpdate = 0x80000000,
        /// <summary>
        /// Skip Firmware update flag.
        /// </summary>
        SkipFwUpdate = 0x40000000,
        /// <summary>
        /// Enable debug log flag.
        /// </summary>
        EnableDebugLog = 0x10000000,
    }

    /// <summary>
    /// Define PortLevel enum constants.
    /// </summary>
    public enum PortLevel : byte
    {
        /// <summary>
        /// Low.
        /// </summary>
        Low = 0,
        /// <summary>
        /// High.
        /// </summary>
        High = 1,
        /// <summary>
        /// Hi-Z.
        /// </summary>
        HiZ = 2,
    }

    /// <summary>
    /// Define SumTypes enum constants.
    /// </summary>
    [Flags]
    public enum SumTypes : uint
    {
        /// <summary>
        /// Unused.
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// Add32 complement.
        /// </summary>
        Add32 = 0x00000001,
        /// <summary>
        /// Crc32 complement.
        /// </summary>
        Crc32 = 0x00000002,
        /// <summary>
        /// Sub16 complement.
        /// </summary>
        Sub16 = 0x00000004,
        /// <summary>
        /// Crc16 complement.
        /// </summary>
        Crc16 = 0x00000008,
        /// <summary>
        /// Skip to Compare to the boundary.
        /// </summary>
        K0S = 0x00000010,
        /// <summary>
        /// Add16 complement.
        /// </summary>
        Add16 = 0x00000020,
    }

    /// <summary>
    /// Define ExtraOptionFlags enum constants.
    /// </summary>
    [Flags]
    public enum ExtraOptionFlags : uint
    {
        /// <summary>
        /// Unused.
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// Extra Option Protect Enable.
        /// </summary>
        Protection = 0x00000001,
    }

    /// <summary>
    /// Define ReadProtectionFlags enum constants.
    /// </summary>
    [Flags]
    public enum ReadProtectionFlags : uint
    {
        /// <summary>
        /// Unused.
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// Read Protection Enable.
        /// </summary>
        Protection = 0x00000001,
    }

    /// <summary>
    /// Define OemRootKeyFlags enum constants.
    /// </summary>
    [Flags]
    public enum OemRootKeyFlags : uint
    {
        /// <summary>
        /// Unused.
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// OemRootKey Protection Enable.
        /// </summary>
        Protection = 0x00000001,
    }

    /// <summary>
    /// Define FlashFlags enum constants.
    /// </summary>
    [Flags]
    public enum FlashFlags : uint
    {
        /// <summary>
        /// Unused.
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// No erase before write.
        /// </summary>
        NoErase = 0x00000020,
        /// <summary>
        /// Use verify command after write.
        /// </summary>
        UseVerifyCommand = 0x00000080,
        /// <summary>
        /// Write special data(code).
        /// </summary>
        FillCode = 0x00001000,
        /// <summary>
        /// Write special data(data).
        /// </summary>
        FillData = 0x00002000,

        /// <summary>
        /// Auto Operation : Verify.
        /// </summary>
        Verify = 0x00010000,

        /// <summary>
        /// Skip ID authentication on erase and write process.
        /// </summary>
        SkipIDVerify = 0x00020000,

        /// <summary>
        /// Skip OptionByte authentication on erase and write process.
        /// </summary>
        SkipOptionVerify = 0x00040000,
    }

    /// <summary>
    /// Define GetDataFlags enum constants.
    /// </summary>
    [Flags]
    public enum GetDataFlags : uint
    {
        /// <summary>
        /// Unused.
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// BlankCheck during erase and write.
        /// </summary>
        BlankCheck = 0x00000400,
    }

    /// <summary>
    /// Define ReadFlags enum constants.
    /// </summary>
    [Flags]
    public enum ReadFlags : uint
    {
        /// <summary>
        /// Unused.
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// Partial read.
        /// </summary>
        PartialRead = 0x00000100,
    }

    /// <summary>
    /// Define WriteDeviceOptionFlags enum constants.
    /// </summary>
    [Flags]
    public enum WriteDeviceOptionFlags : uint
    {
        /// <summary>
        /// Unused.
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// Check only.
        /// </summary>
        CheckOnly = 0x10000000,
        /// <summary>
        /// UniqueIDAuthentication Check Only (for RA6T2).
        /// </summary>
        UniqueIDAuth = 0x00000001,
    }

};
