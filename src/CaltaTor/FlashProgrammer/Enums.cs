/*
 * Defines the uint-backed value sets that are cast and passed to the native calls; each number is
 * the value exchanged with native code, so members must keep their numbers. Flags types combine
 * with bitwise OR, while the others are single choices. CommType and CommTypeBaseName, and
 * likewise DeviceType and DeviceTypeBaseName, carry identical numbers under different names, so a
 * cast between them keeps the meaning.
 */
using System;

namespace CaltaTor.FlashProgrammer
{
    [Flags]
    public enum AccessWindowFlags : uint
    {
        None = 0x0,
        Protection = 0x00000001,
        Control = 0x00000002
    }

    /// <summary>
    /// The top byte groups the codes: 0xEF out-of-memory and fatal, 0xE2 arguments and
    /// configuration, 0xE3 application, user, communication and security, 0xE4 target, 0xE1 device
    /// protocol, 0xE6 probe-specific. Only Success is zero.
    /// </summary>
    public enum ApiErrorCode : uint
    {

        Success = 0,

        // Fareware
        OutOfMemory = 0xEF000001,
        Fatal = 0xEF00FFFF,

        InvalidArg = 0xE2000001,
        InvalidHandle = 0xE2000002,
        RequireEndian = 0xE2000003,
        InvalidSize = 0xE2000004,
        InvalidAddress = 0xE2000005,
        UnsupportedArea = 0xE2000006,
        BadToolConfig = 0xE2000101,
        BadFrequency = 0xE2000102,
        BadBaudrate = 0xE2000103,
        BadVoltage = 0xE2000104,
        UnsupportedFunction = 0xE2000105,
        IllegalCall = 0xE2000106,
        RequireParameter = 0xE2000107,
        HexRomMode = 0xE2000108,

        // Application error
        Cancel = 0xE3000001,
        FileNotFound = 0xE3000002,
        CannotOpen = 0xE3000004,
        FileAlreadyExists = 0xE3000005,
        CannotSave = 0xE3000006,
        UnsupportedFile = 0xE3000007,
        BadFile = 0xE3000008,
        InvalidPassword = 0xE3000009,

        // User error
        DataAlreadyExists = 0xE3000101,
        OptionNotFound = 0xE3000102,
        BadOption = 0xE3000103,
        DataOverflow = 0xE3000104,
        NoResponse = 0xE3000105,
        UnsupportedDevice = 0xE3000106,
        DeviceMismatch = 0xE3000107,
        NoData = 0xE3000108,
        AreaOver = 0xE3000109,
        Compare = 0xE300010A,
        CompareOption = 0xE300010B,
        RecvPacket = 0xE300010C,
        InvalidResponse = 0xE300010D,
        UnsupportedExtFlash = 0xE300010F,

        // -- Communication error --
        CommNotFound = 0xE3000201,
        CommAlreadyUsed = 0xE3000202,
        CommConnect = 0xE3000203,
        CommSendRecv = 0xE3000204,
        CommUpdate = 0xE3000205,
        CommInitialize = 0xE3000206,
        NoPowerSupply = 0xE3000207,
        CommNotSupported = 0xE30002FE,

        // Security error
        RequireAuth = 0xE3000901,
        TransitState = 0xE3000902,

        // Target error
        PowerCollision = 0xE4000001,
        ResetLow = 0xE4000002,
        RecvTimeout = 0xE4000003,
        RecvFErr = 0xE4000004,
        RecvPErr = 0xE4000005,
        RecvOErr = 0xE4000006,
        // Device protocol
        DevUnknown = 0xE1000001,
        DevFatal = 0xE1000002,
        DevNotSupported = 0xE1000003,
        DevSendData = 0xE1000004,
        DevOscClock = 0xE1000005,
        DevCpuClock = 0xE1000006,
        DevAuthentication = 0xE1000007,
        DevAddress = 0xE1000008,
        DevBaudrate = 0xE1000009,
        DevSequencer = 0xE100000A,
        DevConnect = 0xE100000C,
        DevFlow = 0xE100000D,
        DevProtection = 0xE100000E,
        DevBlank = 0xE100000F,
        DevVerify = 0xE1000010,
        DevWrite = 0xE1000011,
        DevErase = 0xE1000012,
        DevRead = 0xE1000013,
        DevDirty = 0xE1000014,
        DevParameter = 0xE1000015,
        DevSecurity = 0xE1000016,

        DeviceCpuStopClk = 0xE6000001, // Only for RH850/GHS_Probe
    }

    /// <summary>
    /// Warnings use the 0x83 top byte, so they never collide with the 0xE-prefixed error codes.
    /// </summary>
    public enum ApiWarningCode : uint
    {
        IDMismatch = 0x83000001,
        CfpwMismatch = 0x83000002,
        DfpwMismatch = 0x83000003,
        IDNotSet = 0x83000101,
        UpdateFirmware = 0x83000201
    }

    /// <summary>
    /// Not marked Flags: Code1 to Data4, UserBoot1 and ExtraData1 are single bits, but other
    /// members number sequentially, so OR-ing them collides. For example, UserBoot2 = 0x101 equals
    /// UserBoot1 | Code1.
    /// </summary>
    public enum AreaType : uint
    {
        None = 0,
        /// <summary>
        /// Chip sets all 32 bits, while All sets only the low 24, covering the code, data,
        /// user-boot and extra-data bits but not Config1 and above.
        /// </summary>
        Chip = 0xFFFFFFFF,
        All = 0xFFFFFF,
        // Code
        Code1 = 0x000001,
        Code2 = 0x000002,
        Code3 = 0x000004,
        Code4 = 0x000008,

        // Data
        Data1 = 0x000010,
        Data2 = 0x000020,
        Data3 = 0x000040,
        Data4 = 0x000080,
        UserBoot1 = 0x000100,
        UserBoot2 = 0x000101,
        ExtraData1 = 0x000200,

        // Config
        Config1 = 0x010000,
        Config2 = 0x010001,
        Config3 = 0x010002,
        Config4 = 0x010003,
        Security = 0x020000,
        ConfigOtp1 = 0x030000,
        ConfigOtp2 = 0x030001,
        ConfigOtp3 = 0x030002,
        ConfigOtp4 = 0x030003,
        BlockProtection1 = 0x040000,
        BlockProtection2 = 0x040001,
        BlockProtection3 = 0x040002,
        BlockProtection4 = 0x040003,

        Product = 0x100000,
        EraseCounter1 = 0x200000,
        EraseCounter2 = 0x200001,
        EraseCounter3 = 0x200002,
        EraseCounter4 = 0x200003,
        EraseCounter5 = 0x200004,
        EraseCounter6 = 0x200005,
        EraseCounter7 = 0x200006,
        EraseCounter8 = 0x200007,
        ExternalFlash1 = 0x300000,
        Option = 0x1000000,

        UserKey = 0x10000000,

        Hcu = 0x80000000,
    }

    /// <summary>
    /// Numbers run opposite to the level names: AL0 is 4 and AL2 is 2, so a numeric comparison
    /// reverses level order.
    /// </summary>
    public enum AuthenticationLevelType : uint
    {
        None = 0x00000000,
        AL0 = 0x00000004,
        AL1 = 0x00000003,
        AL2 = 0x00000002,
    }

    /// <summary>
    /// Each action owns one bit: erase at 0x1 to 0x4, write and verify at 0x10 and 0x20, option
    /// steps at 0x100 and 0x200, and checksums at 0x1000 and 0x2000.
    /// </summary>
    [Flags]
    public enum AutoProcedureActions : uint
    {
        None = 0x00000000,
        EraseChip = 0x00000001,
        EraseAll = 0x00000002,
        EraseRange = 0x00000004,
        Write = 0x00000010,
        Verify = 0x00000020,
        WriteFlashOptions = 0x00000100,  // After Boot-Firm.
        VerifyFlashOptions = 0x00000200, // After Boot-Firm.
        ChecksumDevice = 0x00001000,
        ChecksumFile = 0x00002000,
    }

    [Flags]
    public enum AutoProcedureFlags : uint
    {
        None = 0x00000000,
        NoErase = 0x00000020,
        UseVerifyCommand = 0x00000080, // Supports to Boot-Firm.
        FillCode = 0x00001000,
        FillData = 0x00002000,
        SkipIDVerify = 0x00020000,
        SkipOptionVerify = 0x00040000,
        IgnoreRange = 0x01000000,
        AreaChecksum = 0x02000000,
        CreateWriteHeader = 0x00080000,
    }

    [Flags]
    public enum BTBLSFlags : uint
    {
        None = 0x00000000,
        Protection = 0x00000001, // reserved
    }

    /// <summary>
    /// Has no access modifier, so it is internal, like the RFP_BootCommand wrapper that takes it.
    /// </summary>
    enum BootCommandType : uint
    {
        SwasRecover = 0x1B
    }

    /// <summary>
    /// Sequential choices, not flags: ResetHiz | Keep gives 3, which reads as ResetPulse.
    /// </summary>
    public enum CloseType : uint
    {
        Normal = 0x00,
        Keep = 0x01,   // reserved
        ResetHiz = 0x02,
        ResetPulse = 0x03
    }

    public enum CommType : uint
    {
        ComPort = 1,
        Usb = 3,
        E1 = 10,// reserved
        E20 = 11,// reserved
        E2 = 12,// reserved
        E2L = 13,// reserved
        JLink = 100
    }

    public enum CommTypeBaseName : uint
    {
        COMMTYPE_COMPORT = 1,
        COMMTYPE_USB = 3,
        COMMTYPE_E1 = 10, // reserved
        COMMTYPE_E20 = 11, // reserved
        COMMTYPE_E2 = 12, // reserved
        COMMTYPE_E2L = 13, // reserved
        COMMTYPE_JLINK = 100,
    }

    /// <summary>
    /// EndianLittle and EndianBig are separate bits, so a value can set both at once.
    /// </summary>
    [Flags]
    public enum ConnectFlags : uint
    {
        None = 0x00000000,
        EndianLittle = 0x00000002,
        EndianBig = 0x00000004,
        LowVoltage = 0x00000008,
        ForceConnect = 0x00000010, // ignored ID code error
        SvrOverride = 0x01000000,
        SvrDisable = 0x02000000,
        RL78LPDF = 0x20000000,
        Authentication_AL2 = 0x00100000,
        Authentication_AL1 = 0x00200000
    }

    [Flags]
    public enum CpuFlags : uint
    {
        None = 0x00000000,
        ChangeMasterToCpu1 = 0x00000001,
        NoSecurityExtensionCpu1 = 0x00000002
    }

    /// <summary>
    /// Grouped by range: sizes below 10, support queries from 10 to 50, then isolated codes.
    /// </summary>
    public enum DeviceInfoType : uint
    {
        AreaCount = 1,
        IDSize = 3,
        PasswordSize = 4,
        OpbtSize = 5,      // RX
        OpbtExSize = 6,    // RX
        AuthKeySize = 7,   // RX, RH850
        OptionKeySize = 8, // RH850
        SupportOption = 10,
        SupportChecksum = 11,
        SupportIcuS = 12,
        SupportBiEndian = 13,
        SupportAccessWindow = 14,
        SupportTrustedMemory = 15,
        SupportGenericAWPR = 16,
        SupportSvr = 17,
        SupportHeader = 18,
        SupportExternalMemory = 19,
        SupportBlankCheck = 30,    // Boot-Firm.
        SupportVerifyCommand = 31, // Boot-Firm.
        SupportRead = 32, // Boot-Firm.
        SupportTrustZone = 50,
        AuthenticationLevel = 200,
        Protocol = 902,
        ExtFlashSize = 911 // RX only
    }

    public enum DeviceStringType : uint
    {
        DeviceName = 100,
        BootVersion = 101,      // RH850, Synergy, RE, RA, and so on.
        DeviceCode = 903,
        DeviceID = 904,
        ExtFlashName = 910, // RX only.
        ExtFlashManufacturerID = 912, // RX only.
        ExtFlashDevType = 913, // RX only.
        ExtFlashDevDensity = 914, // RX only.
    }

    public enum DeviceType : uint
    {
        None = 0,
        RX = 1,
        RH850 = 2,
        RL78 = 3,
        RL78LowPin = 4, // For RL78/LPD. Standard RL78 device doesn't have a frequency limit of RL78/LPD.
        Synergy = 5,
        RE = 6,
        RA = 7,
        RL78C = 8, // Self RL78/C device which has a limit of programming frequency.
        DA = 9,
        TOUCHIC = 10,
        RCARW = 20,
        RCARU = 21
    }

    public enum DeviceTypeBaseName : uint
    {
        DEVTYPE_NULL = 0,
        DEVTYPE_RX = 1,
        DEVTYPE_RH850 = 2,
        DEVTYPE_RL78 = 3,
        DEVTYPE_RL78LP = 4,
        DEVTYPE_SYNERGY = 5,
        DEVTYPE_RE = 6,
        DEVTYPE_RA = 7,
        DEVTYPE_RL78C = 8,
        DEVTYPE_DA = 9,
        DEVTYPE_TOUCHIC = 10,
        DEVTYPE_RCARW = 20,
        DEVTYPE_RCARU = 21
    }

    /// <summary>
    /// Values 10 to 17 are unused, and the OEM lock states count down from OEM_PL0 = 20 to OEM_PL2
    /// = 18.
    /// </summary>
    public enum DlmStateType : uint
    {
        BLANK = 0,      // Blank
        CM = 1,      // Communication Mode
        SSD = 2,      // Secure Software Development
        NSECSD = 3,      // Non-Secure Software Development
        DPL = 4,      // Deployment
        LCK_DBG = 5,      // Debug Locked
        LCK_BOOT = 6,      // Boot Locked
        RMA_REQ = 7,      // RMA Request
        RMA_ACK = 8,      // RMA Acknowledge
        RMA_RET = 9,      // RMA Return
        OEM_PL2 = 18,      // OEM Programming Locked 2
        OEM_PL1 = 19,      // OEM Programming Locked 1
        OEM_PL0 = 20      // OEM Programming Locked 0
    }

    public enum DriverEventType : uint
    {
        SendToDevice = 0,
        RecvFromDevice = 1,
        ChangeBaudrate = 2
    }

    /// <summary>
    /// ALL is its own value 2, not Code | Data, which would equal Data (1).
    /// </summary>
    public enum EraseCombinationType : uint
    {
        Code = 0,
        Data = 1,
        ALL = 2
    }


}
