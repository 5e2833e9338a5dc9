using CaltaTor.FlashProgrammer.Native;
using System;
using System.Linq;

namespace CaltaTor.FlashProgrammer
{
    /// <summary>
    /// Option data type enum id.
    /// </summary>
    public enum OptionDataType : uint
    {
        /// <summary>
        /// No option.
        /// </summary>
        None = 0,
        /// <summary>
        /// Option bytes.
        /// </summary>
        OptionByte = 1,
        /// <summary>
        /// Option bytes Extend.
        /// </summary>
        OptionByteEx = 2,
        /// <summary>
        /// Access Window.
        /// </summary>
        AccessWindow = 16,
        /// <summary>
        /// Access Window(FlashBinary).
        /// </summary>
        AccessWindowFlags = 17,
        /// <summary>
        /// Protect status.
        /// </summary>
        Protect = 32,
        /// <summary>
        /// ID code.
        /// </summary>
        ID = 48,
        /// <summary>
        /// CFPW (Code flash software protect).
        /// </summary>
        Cfpw = 64,
        /// <summary>
        /// DFPW (Data flash software protect).
        /// </summary>
        Dfpw = 65,
        /// <summary>
        /// Lock bit.
        /// </summary>
        LockBit = 80,
        /// <summary>
        /// OTP.
        /// </summary>
        Otp = 96,
        /// <summary>
        /// DLM.
        /// </summary>
        Dlm = 112,
        /// <summary>
        /// Boundary.
        /// </summary>
        Boundary = 113,
        /// <summary>
        /// Blank setting.
        /// </summary>
        BlankKey = 128,
        /// <summary>
        ///  Security setting.
        /// </summary>
        SecKey = 130,
        /// <summary>
        /// Transition to non-security setting.
        /// </summary>
        NonSecKey = 131,
        /// <summary>
        /// Transition to RMA request setting.
        /// </summary>
        RmaKey = 135,
        /// <summary>
        /// RMA response setting.
        /// </summary>
        RmaAckKey = 136,
        /// <summary>
        /// Security.
        /// </summary>
        Security = 256,
        /// <summary>
        /// Read Protection.
        /// </summary>
        ReadProtection = 512,
        /// <summary>
        /// Read Protection(FlashBinary).
        /// </summary>
        ReadProtectionFlags = 513,
        /// <summary>
        /// Extra Option.
        /// </summary>
        ExtraOption = 528,
        /// <summary>
        /// Extra Option(FlashBinary).
        /// </summary>
        ExtraOptionFlags = 529,
        /// <summary>
        /// Option Lock bit.
        /// </summary>
        OptionLockBit = 544,
        /// <summary>
        /// Arc config.
        /// </summary>
        ArcConfig = 560,
        /// <summary>
        /// BTBLS.
        /// </summary>
        BTBLS = 576,
        /// <summary>
        /// BTBLS(FlashBinary).
        /// </summary>
        BTBLSFlags = 577,
        /// <summary>
        /// AL2Key.
        /// </summary>
        AL2Key = 146,
        /// <summary>
        /// AL1Key.
        /// </summary>
        AL1Key = 147,
        /// <summary>
        /// OEMRootKey0.
        /// </summary>
        OemRootKey0 = 768,
        /// <summary>
        /// OEMRootKey1.
        /// </summary>
        OemRootKey1 = 771,
        /// <summary>
        /// OEMRootKey2.
        /// </summary>
        OemRootKey2 = 772,
        /// <summary>
        /// OEMRootKey3.
        /// </summary>
        OemRootKey3 = 773,
        /// <summary>
        /// OEMRootKey(FlashBinary).
        /// </summary>
        OemRootKeyFlags = 769,

        /// <summary>
        /// KeyCertificate.
        /// </summary>
        KeyCertificate = 784,
        /// <summary>
        /// CodeFlashDataCertificate.
        /// </summary>
        CodeCertificate = 800,
        /// <summary>
        /// CpuFlags.
        /// </summary>
        CpuFlags = 1280,
    }

    /// <summary>
    /// Security id enum id.
    /// </summary>
    public enum SecurityType : uint
    {
        /// <summary>
        /// No security id.
        /// </summary>
        None = 0,
        /// <summary>
        /// Common (Protect ID).
        /// </summary>
        ID = 1,
        /// <summary>
        /// Code flash protect ID.
        /// </summary>
        Cfpw = 2,
        /// <summary>
        /// Data flash protect ID.
        /// </summary>
        Dfpw = 3,
        /// <summary>
        /// Authentication ID.
        /// </summary>
        OcdID = 10,
        /// <summary>
        /// Data Flash ID.
        /// </summary>
        DataFlashID = 12,
        /// <summary>
        /// CTest ID.
        /// </summary>
        CTestID = 13,
        /// <summary>
        /// RHSif ID.
        /// </summary>
        RHSifID = 14,
        /// <summary>
        /// Customer ID.
        /// </summary>
        CustomerID = 20,
        /// <summary>
        /// CustomerID(B).
        /// </summary>
        CustomerIDB = 21,
        /// <summary>
        /// CustomerID(C).
        /// </summary>
        CustomerIDC = 22,
        /// <summary>
        /// Blank Setting Key.
        /// </summary>
        BlankKey = 50,
        /// <summary>
        ///  Switch to the secure setting key.
        /// </summary>
        SecKey = 52,
        /// <summary>
        /// Switch to the non-secure setting Key.
        /// </summary>
        NonSecKey = 53,
        /// <summary>
        /// RMA Request Key.
        /// </summary>
        RmaKey = 57,
        /// <summary>
        /// RMA Response Key.
        /// </summary>
        RmaAckKey = 58,

        /// <summary>
        /// AuthLevel2 Key.
        /// </summary>
        AL2Key = 62,
        /// <summary>
        /// AuthLevel1 Key.
        /// </summary>
        AL1Key = 63,
    }

    /// <summary>
    /// Protocol type enum id.
    /// </summary>
    public enum ProtocolType : uint
    {
        /// <summary>
        /// RL78-A.
        /// </summary>
        RL78_A = 1,
        /// <summary>
        /// RL78-B.
        /// </summary>
        RL78_B = 2,
        /// <summary>
        /// Generic.
        /// </summary>
        GENERIC = 3,
        /// <summary>
        /// RL78-C.
        /// </summary>
        RL78_C = 4,
        /// <summary>
        /// RL78-D.
        /// </summary>
        RL78_D = 5,
        /// <summary>
        /// RL78-C2.
        /// </summary>
        RL78_C2 = 6,
        /// <summary>
        /// RV40-F-A.
        /// </summary>
        RV40F_A = 10,
        /// <summary>
        /// RV40-F-B.
        /// </summary>
        RV40F_B = 11,
        /// <summary>
        /// RV40-F-C.
        /// </summary>
        RV40F_C = 12,
        /// <summary>
        /// RV40-F-RX2.
        /// </summary>
        RV40F_RX2 = 14,
        /// <summary>
        /// Synergy.
        /// </summary>
        SYNERGY = 20,
        /// <summary>
        /// RISC-V.
        /// </summary>
        RISCV = 21,
        /// <summary>
        /// RH850 A.
        /// </summary>
        RH850_2A = 30,
        /// <summary>
        /// RH850 B.
        /// </summary>
        RH850_2B = 31,
        /// <summary>
        /// RH850 C.
        /// </summary>
        RH850_2C = 32,
        /// <summary>
        /// RA6T2, RA6T1, RA2A2.
        /// </summary>
        RA6TZ = 40,
        /// <summary>
        /// RA8 A.
        /// </summary>
        RA8_A = 42,
        /// <summary>
        /// RA6E2.
        /// </summary>
        RA6E2 = 43,
        /// <summary>
        /// RA8 B.
        /// </summary>
        RA8_B = 44,
        /// <summary>
        /// RA4L1.
        /// </summary>
        RA4L1 = 45,
        /// <summary>
        /// RA2L2.
        /// </summary>
        RA2L2 = 46,
        /// <summary>
        /// RCAR W1D.
        /// </summary>
        RCAR_W1D = 60,
        /// <summary>
        /// RCAR U5L.
        /// </summary>
        RCAR_U5L = 70,
        /// <summary>
        /// SWD.
        /// </summary>
        SWD_A = 100,
        /// <summary>
        /// DA.
        /// </summary>
        DA = 200,
    }

    /// <summary>
    /// Memory attribute type enum id.
    /// </summary>
    [Flags]
    public enum MemoryAttributeTypes : uint
    {
        /// <summary>
        /// The order of the address of this memory area is from high to low.
        /// </summary>
        DescentOrder = 0x00000002,
        /// <summary>
        /// Lockbit exists in this memory area.
        /// </summary>
        Lockbit = 0x00000004,
        /// <summary>
        /// OTP exists in this memory area.
        /// </summary>
        Otp = 0x00000008,
    }
    /// <summary>
    /// File flag enum id.
    /// </summary>
    [Flags]
    public enum FileFlags : uint
    {
        /// <summary>
        /// Unused.
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// Overwrite.
        /// </summary>
        Overwrite = 0x00000200,
    }
    /// <summary>
    /// Save file flag enum id.
    /// </summary>
    [Flags]
    public enum SaveFileFlags : uint
    {
        /// <summary>
        /// Unused.
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// Overwrite.
        /// </summary>
        Overwrite = 0x00000200,
        /// <summary>
        /// Encrypt.
        /// </summary>
        Encrypt = 0x00100000,
    }
    /// <summary>
    /// FileType enum id.
    /// </summary>
    public enum FileType : int
    {
        /// <summary>
        ///  Unknown file type.
        /// </summary>
        Unknown = 0,
        /// <summary>
        ///  Motorola s-record format.
        /// </summary>
        SRecord = 1,
        /// <summary>
        ///  Intel hex format.
        /// </summary>
        IntelHex = 2,
        /// <summary>
        ///  Elmerex program image format.
        /// </summary>
        Rpi = 10,
        /// <summary>
        ///  Elmerex program image format (protected).
        /// </summary>
        RpiSecure = 12,
        /// <summary>
        ///  Elmerex separate boot image format (Hex Conversion Utility).
        /// </summary>
        Hcu = 20,
        /// <summary>
        /// Elmerex data description image format.
        /// </summary>
        Ddi = 30,
        /// <summary>
        ///  Elmerex exchange format.
        /// </summary>
        Rpe = 40,
        /// <summary>
        ///  Elmerex exchange format (image).
        /// </summary>
        RpeImage = 41,
        /// <summary>
        ///  Elmerex exchange format (protected).
        /// </summary>
        RpeSecure = 42,
        /// <summary>
        ///  Elmerex user key file.
        /// </summary>
        Key = 50,
        /// <summary>
        ///  Elmerex device specific file.
        /// </summary>
        Sfp = 60,
    }
}
