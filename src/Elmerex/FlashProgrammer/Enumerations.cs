/*
 * Declares the value sets shared by the flash-programmer wrapper: device, communication and
 * interface kinds, event and close types, memory areas, option and security kinds, and bit-flag
 * sets for the open, connect, read, write and checksum calls. FileType is int-backed and PortLevel
 * is byte-backed; every other enum is uint-backed. Each converts to the uint or byte parameters of
 * the native imports with a plain cast. Many members carry explicit numbers that must stay fixed.
 * Several pairs, such as CommType and CommTypeBaseName, repeat the same numbers under two
 * spellings, so a change to one needs the same change to the other.
 */
using System;

namespace Elmerex.FlashProgrammer
{
    /// <summary>
    /// Defines communication device types.
    /// </summary>
    public enum CommType : uint
    {
        /// <summary>
        /// Serual port
        /// </summary>
        ComPort = 1,
        /// <summary>
        /// USB device
        /// </summary>
        Usb = 3,
        /// <summary>
        /// E1 emulator
        /// </summary>
        E1 = 10,
        /// <summary>
        /// E20 emulator
        /// </summary>
        E20 = 11,
        /// <summary>
        /// E2 emulator
        /// </summary>
        E2 = 12,
        /// <summary>
        /// E2 Lite emulator
        /// </summary>
        E2L = 13,
        /// <summary>
        /// J-Link emulator
        /// </summary>
        JLink = 100
    }

    /// <summary>
    /// Defines connection interface types.
    /// </summary>
    public enum InterfaceType : uint
    {
        /// <summary>
        /// UART interace (one wire)
        /// </summary>
        Uart1 = 1,
        /// <summary>
        /// UART interace (two wire)
        /// </summary>
        Uart2 = 2,
        /// <summary>
        /// Clock-syncrhonized serial interface
        /// </summary>
        Csi = 3,
        /// <summary>
        /// USB interface
        /// </summary>
        Usb = 4,
        /// <summary>
        /// Fine takes 5, the same value as InterfaceTypeBaseName.IFTYPE_FINE, so the two enums stay
        /// interchangeable by cast.
        /// </summary>
        Fine = 5,
    }

    /// <summary>
    /// Specifies device-specific mode entry methods for microcontrollers.
    /// </summary>
    public enum ModeEntryType : uint
    {
        /// <summary>
        /// Default method
        /// </summary>
        Default = 1,
        /// <summary>
        /// Do not check the device's boot mode
        /// </summary>
        Manual = 2,
        /// <summary>
        /// Reset with either pin (MD/FORCE/TXD) low
        /// </summary>
        RX610 = 16,
        /// <summary>
        /// Reset with both pins (MD, FORCE or TXD1) low
        /// </summary>
        RX620 = 17,
        /// <summary>
        /// Reset with all pins (CONx and TMS) low
        /// </summary>
        RH850E1 = 32,
        /// <summary>
        /// Reset with selected pins (CONx and TMS) low
        /// </summary>
        RH850E2 = 33,
    }

    /// <summary>
    /// Implicit numbering gives SendToDevice 0, RecvFromDevice 1 and ChangeBaudrate 2, so
    /// reordering members changes their values.
    /// </summary>
    public enum DriverEventType : uint
    {
        SendToDevice,
        RecvFromDevice,
        ChangeBaudrate,
    }

    /// <summary>
    /// None through EraseChip run 0 to 11 in declaration order, while Close is pinned at 20; a
    /// member inserted before EraseChip would shift every later implicit value but not Close.
    /// </summary>
    public enum EventProcessType : uint
    {
        None,
        Open,
        Connect,
        Setup,
        BlankCheck,
        Erase,
        Write,
        EraseWrite,
        Read,
        Checksum,
        Verify,
        EraseChip,
        Close = 20,
    }

    public enum QueryEventType : uint
    {
        IDAuthentication,
    }

    public enum InformationEventType : uint
    {
        Begin,
        End,
        Progress,
        Area,
        Warning,
    }

    /// <summary>
    /// Normal is 0, which is also what default(CloseType) yields.
    /// </summary>
    public enum CloseType : uint
    {
        Normal,
        Keep,
        ResetHiz,
        ResetPulse,
    }

    /// <summary>
    /// Being byte-backed, a level converts straight to the byte resetLevel parameter of
    /// RFP_SetReset; HiZ adds a third state beside Low and High.
    /// </summary>
    public enum PortLevel : byte
    {
        Low = 0x00,
        High = 0x01,
        HiZ = 0x02,
    }

    /// <summary>
    /// Auto is 0, and English 1033 and Japanese 1041 are the Windows locale identifiers for US
    /// English and Japanese; the uint backing fits the langType parameter of
    /// RFP_GetLastErrorString.
    /// </summary>
    public enum LangType : uint
    {
        Auto = 0,
        English = 1033,
        Japanese = 1041
    }

    /// <summary>
    /// Implicit members count on from the explicit value before them: IDSize 3 gives PasswordSize 4
    /// through OptionKeySize 8, SupportOption 10 gives SupportChecksum 11 through
    /// SupportGenericAWPR 16, and SupportBlankCheck 30 gives SupportVerifyCommand 31 and
    /// SupportRead 32.
    /// </summary>
    public enum DeviceInfoType : uint
    {
        AreaCount = 0x0001,
        IDSize = 3,
        PasswordSize,
        OpbtSize,
        OpbtExSize,
        AuthKeySize,
        OptionKeySize,
        SupportOption = 10,
        SupportChecksum,
        SupportIcuS,
        SupportBiEndian,
        SupportAccessWindow,
        SupportTrustedMemory,
        SupportGenericAWPR,
        SupportBlankCheck = 30,
        SupportVerifyCommand,
        SupportRead,
        SvrSize = 40,
        SvrAddress,
        SupportTrustZone = 50,
        Protocol = 902,
    }
    /// <summary>
    /// DeviceName 100 is followed by BootVersion 101, and DeviceCode 903 and DeviceID 904 lie above
    /// DeviceInfoType's highest value, Protocol 902, so the two enums share no numbers.
    /// </summary>
    public enum DeviceStringType : uint
    {
        DeviceName = 100,
        BootVersion,
        DeviceCode = 903,
        DeviceID = 904,
    }
    /// <summary>
    /// RL78_B, GENERIC and RL78_C take 2, 3 and 4 after RL78_A's 1; the rest are explicit and leave
    /// gaps, such as no 13 between RV40F_C and RV40F_RX2.
    /// </summary>
    public enum ProtocolType : uint
    {
        RL78_A = 1,
        RL78_B,
        GENERIC,
        RL78_C,
        RV40F_A = 10,
        RV40F_B = 11,
        RV40F_C = 12,
        RV40F_RX2 = 14,
        SYNERGY = 20,
        RH850_2A = 30,
        RH850_2B = 31,
        RA6TZ = 40,
    }

    /// <summary>
    /// The states take 0 (BLANK) through 8 (RMAACK) purely from declaration order.
    /// </summary>
    public enum DlmStateType : uint
    {
        BLANK,
        CM,
        SSD,
        NSECSD,
        DPL,
        LCKDBG,
        LCKBOOT,
        RMAREQ,
        RMAACK,
    }

    /// <summary>
    /// Values 0 (None) to 8 (RL78C) line up member for member with DeviceTypeBaseName, so both
    /// enums must change together.
    /// </summary>
    public enum DeviceType : uint
    {
        None,
        RX,
        RH850,
        RL78,
        RL78LowPin,
        Synergy,
        RE,
        RA,
        RL78C,
    }

    /// <summary>
    /// With no underlying type this enum is int-backed, so it needs a cast to uint for the fileType
    /// parameters of RFPHex_SaveFile and RFPHex_CheckFileType; IntelHex takes 2 after SRecord.
    /// </summary>
    public enum FileType
    {
        Unknown = 0x00,
        SRecord = 0x01,
        IntelHex,
        Rpi = 10,
        Hcu = 20,
        Ddi = 30,
        Rpe = 40,
        RpeImage = 41,
        Key = 50,
    }

    /// <summary>
    /// This enum is not marked [Flags]. Most members are single bits, but the numbered series use
    /// their low bits as an index: UserBoot2 is 0x101, BlockProtection2 to 4 are 0x40001 to
    /// 0x40003, and EraseCounter2 to 8 are 0x200001 to 0x200007. A mask test such as (a &amp;
    /// Code1) != 0 is therefore true for UserBoot2, so compare these values for equality rather
    /// than combining them.
    /// </summary>
    public enum AreaType : uint
    {
        None    = 0x00000000,
        Chip    = 0xFFFFFFFF,
        /// <summary>
        /// All covers the low 24 bits, which takes in Code1 through EraseCounter8 but not Option,
        /// UserKey or Hcu; Chip sets all 32 bits.
        /// </summary>
        All     = 0x00FFFFFF,
        Code1   = 0x00000001,
        Code2   = 0x00000002,
        Code3   = 0x00000004,
        Code4   = 0x00000008,
        Data1   = 0x00000010,
        Data2   = 0x00000020,
        Data3   = 0x00000040,
        Data4   = 0x00000080,
        UserBoot1 = 0x00000100,
        UserBoot2 = 0x00000101,
        ExtraData1 = 0x00000200,
        Config  = 0x00010000,
        Security = 0x00020000,
        BlockProtection1 = 0x00040000,
        BlockProtection2 = 0x00040001,
        BlockProtection3 = 0x00040002,
        BlockProtection4 = 0x00040003,
        Product = 0x00100000,
        EraseCounter1 = 0x00200000,
        EraseCounter2 = 0x00200001,
        EraseCounter3 = 0x00200002,
        EraseCounter4 = 0x00200003,
        EraseCounter5 = 0x00200004,
        EraseCounter6 = 0x00200005,
        EraseCounter7 = 0x00200006,
        EraseCounter8 = 0x00200007,
        Option  = 0x01000000,
        UserKey = 0x10000000,
        Hcu     = 0x80000000,
    }

    /// <summary>
    /// No member covers bit 0x1, so a value with that bit set prints as a number from ToString; the
    /// values fit the uint attribute field of RFP_MemoryAreaInfo.
    /// </summary>
    [Flags]
    public enum MemoryAttributeTypes : uint
    {
        DescentOrder = 0x00000002,
        Lockbit = 0x00000004,
        Otp = 0x00000008,
    }

    /// <summary>
    /// The key members keep fixed offsets from BlankKey 50 (SecKey +2, NonSecKey +3, RmaKey +7,
    /// RmaAckKey +8). Their OptionDataType counterparts keep the same offsets from 0x80, so RmaKey
    /// is 50+7 = 57 here and 0x80+7 = 0x87 there.
    /// </summary>
    public enum SecurityType : uint
    {
        None = 0x00,
        ID,
        Cfpw,
        Dfpw,
        OcdID = 10,
        DataFlashID = 12,
        CTestID,
        RHSifID,
        CustomerID = 20,
        CustomerIDB,
        CustomerIDC,
        SvrParam = 40,
        BlankKey = 50,
        SecKey    = 52,
        NonSecKey = 53,
        RmaKey    = 57,
        RmaAckKey = 58,
    }

    /// <summary>
    /// The groups step by 0x10: AccessWindow 0x10, Protect 0x20, ID 0x30, Cfpw 0x40, LockBit 0x50,
    /// Otp 0x60, Dlm 0x70 and the keys from 0x80. Each implicit member follows the explicit one
    /// before it, giving OptionByte 1, OptionByteEx 2, AccessWindowFlags 17, Dfpw 65, Boundary
    /// 0x71, ReadProtectionFlags 0x201 and ExtraOptionFlags 0x211.
    /// </summary>
    public enum OptionDataType : uint
    {
        None,
        OptionByte,				// 옵션 바이트
        OptionByteEx,			// 옵션 바이트(확장) [TOP메모리 설정]
        AccessWindow = 16,		// 액세스창 지정
        AccessWindowFlags,		// 액세스창 설정 플래그
        Protect = 32,			// 프로텍션
        ID = 48,				// ID
        Cfpw = 64,				// CFPW(Code flash pass word)
        Dfpw,					// DFPW(Data flash pass word)
        LockBit = 80,			// 락비트
        Otp    = 0x60,
        Dlm    = 0x70,
        Boundary,
        BlankKey = 0x80,
        SecKey  = 0x82,
        NonSecKey = 0x83,
        RmaKey    = 0x87,
        RmaAckKey = 0x88,

        Security         = 0x100,
        ReadProtection = 0x200,     // Data readout restrictions
        ReadProtectionFlags,
        ExtraOption       = 0x210,
        ExtraOptionFlags,
    }

    public enum DeviceTypeBaseName : uint
    {
        DEVTYPE_NULL,
        DEVTYPE_RX,
        DEVTYPE_RH850,
        DEVTYPE_RL78,
        DEVTYPE_RL78LP,
        DEVTYPE_SYNERGY,
        DEVTYPE_RE,
        DEVTYPE_RA,
        DEVTYPE_RL78C,
    }

    /// <summary>
    /// Starting at 1 makes IFTYPE_UART2 through IFTYPE_FINE 2 to 5, matching InterfaceType.
    /// </summary>
    public enum InterfaceTypeBaseName : uint
    {
        IFTYPE_UART1 = 1,
        IFTYPE_UART2,
        IFTYPE_CSI,
        IFTYPE_USB,
        IFTYPE_FINE,
    }

    /// <summary>
    /// 0x10, 0x11, 0x20 and 0x21 equal the decimal 16, 17, 32 and 33 used in ModeEntryType.
    /// </summary>
    public enum ModeEntryTypeBaseName : uint
    {
        MODEENTRY_DEFAULT = 1,
        MODEENTRY_MANUAL = 2,
        MODEENTRY_RX610 = 0x10,
        MODEENTRY_RX620 = 0x11,
        MODEENTRY_RH850_E1 = 0x20,
        MODEENTRY_RH850_E2 = 0x21,
    }

    /// <summary>
    /// These are the same numbers as CommType, member for member.
    /// </summary>
    public enum CommTypeBaseName : uint
    {
        COMMTYPE_COMPORT = 1,
        COMMTYPE_USB = 3,
        COMMTYPE_E1  = 10,
        COMMTYPE_E20 = 11,
        COMMTYPE_E2  = 12,
        COMMTYPE_E2L = 13,
        COMMTYPE_JLINK = 100,
    }

    /// <summary>
    /// Being internal, this enum is seen only inside this assembly; SwasRecover 27 fits the uint
    /// type parameter of RFP_BootCommand.
    /// </summary>
    internal enum BootCommandType : uint
    {
        SwasRecover = 27,
    }


    /// <summary>
    /// The bits are declared out of numeric order: Offline is bit 0, DefaultClock is 0x800, the
    /// four ComReset bits fill 0x01000000 to 0x08000000, and ForceUpdate is the top bit, so
    /// ComResetRts | ForceUpdate gives 0x81000000.
    /// </summary>
    [Flags]
    public enum OpenFlags : uint
    {
        None = 0x00000000,
        DefaultClock = 0x00000800,
        ComResetRts = 0x01000000,
        ComResetRtsInvert = 0x02000000,
        ComResetDtr = 0x04000000,
        ComResetDtrInvert = 0x08000000,
        Offline = 0x00000001,
        ForceUpdate = 0x80000000,
    }

    /// <summary>
    /// Each byte order has its own bit, so EndianLittle | EndianBig is 0x6 and None leaves both
    /// clear; no member uses bit 0x1.
    /// </summary>
    [Flags]
    public enum ConnectFlags : uint
    {
        None = 0x00000000,
        EndianLittle = 0x00000002,
        EndianBig = 0x00000004,
        LowVoltage = 0x00000008,
        ForceConnect = 0x00000010,
    }


    /// <summary>
    /// Overwrite is 0x200 here and in FileFlags, so a cast between the two enums keeps that bit.
    /// </summary>
    [Flags]
    public enum SaveFileFlags : uint
    {
        None = 0x00000000,
        Overwrite = 0x00000200,
        Encrypt = 0x00100000,
    }

    [Flags]
    public enum ExtraOptionFlags : uint
    {
        Protection = 0x00000001,
    }
    [Flags]
    public enum FileFlags : uint
    {
        None = 0,
        Overwrite = 0x00000200,
    }
    [Flags]
    public enum ReadFlags : uint
    {
        None    = 0x00000000,
        PartialRead = 0x00000100,
    }

    /// <summary>
    /// Verify (0x10000) and VerifyCommand (0x80) are separate bits, the two Skip flags sit just
    /// above Verify at 0x20000 and 0x40000, and FillCode | FillData gives 0x3000.
    /// </summary>
    [Flags]
    public enum FlashFlags : uint
    {
        None              = 0x00000000,
        NoErase = 0x00000020,
        VerifyCommand = 0x00000080,
        FillCode = 0x00001000,
        FillData = 0x00002000,
        Verify            = 0x00010000,
        SkipIDVerify = 0x00020000,
        SkipOptionVerify = 0x00040000,
    }

    [Flags]
    public enum ReadProtectionFlags : uint
    {
        Protection = 0x00000001,
    }

    /// <summary>
    /// Bits 0x01 to 0x20 cover the six operation flags, IcuS sits alone at 0x10000 and Connect at
    /// 0x10000000, so all eight together make 0x1001003F.
    /// </summary>
    [Flags]
    public enum ProtectFlags : uint
    {
        Erase = 0x00000001,
        Write = 0x00000002,
        Read = 0x00000004,
        IDAuthentication = 0x00000008,
        BootArea = 0x00000010,
        ChipErase = 0x00000020,
        IcuS = 0x00010000,
        Connect = 0x10000000,
    }

    /// <summary>
    /// IOn is bit n, declared from IO5 down; for example IO0 | IO3 is 0x09, a uint mask of the same
    /// type as RFP_SetIO's outBit and enableBit.
    /// </summary>
    [Flags]
    public enum IOPorts : uint
    {
        IO5 = 0x00000020,
        IO4 = 0x00000010,
        IO3 = 0x00000008,
        IO2 = 0x00000004,
        IO1 = 0x00000002,
        IO0 = 0x00000001,
    }

    [Flags]
    public enum GetDataFlags : uint
    {
        None = 0x00000000,
        BlankCheck = 0x00000400,
    }

    /// <summary>
    /// Each algorithm has one bit, so Add32 | Crc16 is 0x9; the checksum imports take the value as
    /// uint sumType.
    /// </summary>
    [Flags]
    public enum SumTypes : uint
    {
        None = 0x00000000,
        Add32 = 0x00000001,
        Crc32 = 0x00000002,
        Sub16 = 0x00000004,
        Crc16 = 0x00000008,
    }


    /// <summary>
    /// CheckOnly is the high bit 0x10000000 and UniqueIDAuth the low bit 0x1.
    /// </summary>
    [Flags]
    public enum WriteDeviceOptionFlags : uint
    {
        None = 0x00000000,
        CheckOnly = 0x10000000,
        UniqueIDAuth = 0x00000001,
    }

}
