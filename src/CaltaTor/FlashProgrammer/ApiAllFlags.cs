using System;

namespace CaltaTor.FlashProgrammer
{
    /// <summary>
    /// All Flags supported in the DLL
    /// </summary>
    internal enum ApiAllFlags : uint
    {
        /// <summary>
        /// Enum for All Api Flags None value
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// Enum for All Api Flags Blank Check value.
        /// Such as  blank check of whole program flash memory
        /// </summary>
        BlankCheck = 0x00000400,
        /// <summary>
        /// Enum for All Api Flags Check Only value.
        /// Such as  checksum check
        /// </summary>
        CheckOnly = 0x10000000,
        /// <summary>
        /// Enum for All Api Flags ComReset DTR value.
        /// Such as  board control DTR
        /// </summary>
        ComResetDtr = 0x04000000,
        /// <summary>
        /// Enum for All Api Flags ComReset DTR Invert value.
        /// Such as  board control reverse DTR 
        /// </summary>
        ComResetDtrInvert = 0x08000000,
        /// <summary>
        /// Enum for All Api Flags ComReset RTS value.
        /// Such as board control RTS
        /// </summary>
        ComResetRts = 0x01000000,
        /// <summary>
        /// Enum for All Api Flags ComReset RTS Invert  value.
        /// Such as  board control reverse RTS 
        /// </summary>
        ComResetRtsInvert = 0x02000000,
        /// <summary>
        /// Enum for All Api Flags DefaultClock value.
        /// Such as  target board mount high speed clock
        /// </summary>
        DefaultClock = 0x00000800,
        /// <summary>
        /// Enum for All Api Flags Encrypt value.
        /// Such as  encrypt write
        /// </summary>
        Encrypt = 0x00100000,
        /// <summary>
        /// Enum for All Api Flags Endian Big value.
        /// Such as  Big Endian mode driving CPU
        /// </summary>
        EndianBig = 0x00000004,
        /// <summary>
        /// Enum for All Api Flags Endian Little value.
        /// Such as Little Endian mode driving CPU
        /// </summary>
        EndianLittle = 0x00000002,
        /// <summary>
        /// Enum for All Api Flags FillCode value.
        /// Such as  erase scope  
        /// </summary>
        FillCode = 0x00001000,
        /// <summary>
        /// Enum for All Api Flags FillData value.
        /// Such as  erase scope
        /// </summary>
        FillData = 0x00002000,
        /// <summary>
        /// Enum for All Api Flags ForceConnect value.
        /// Such as lock bit , force connection device
        /// </summary>
        ForceConnect = 0x00000010,
        /// <summary>
        /// Enum for All Api Flags ForceUpdate value.
        /// Such as  load secure boot manager file
        /// </summary>
        ForceUpdate = 0x80000000,
        /// <summary>
        /// Enum for All Api Flags LowVoltage value.
        /// Such as  Low Voltage target of serial write
        /// </summary>
        LowVoltage = 0x00000008,
        /// <summary>
        /// Enum for All Api Flags No Erase value.
        /// Such as  COM access without a bulk erase
        /// </summary>
        NoErase = 0x00000020,
        /// <summary>
        /// Enum for All Api Flags  Offline value.
        /// Such as  dip API testing
        /// </summary>
        Offline = 0x00000001,
        /// <summary>
        /// Enum for All Api Flags Overwrite value.
        /// Such as  IDE testing mode
        /// </summary>
        Overwrite = 0x00000200,
        /// <summary>
        /// Enum for All Api Flags PartialRead value.
        /// Such as  IDE testing mode
        /// </summary>
        PartialRead = 0x00000100,
        /// <summary>
        /// Enum for All Api Flags Skip IDVerify value.
        /// Such as  ID authentication is skipped
        /// </summary>
        SkipIDVerify = 0x00020000,
        /// <summary>
        /// Enum for All Api Flags SkipOptionVerify  value.
        /// Such as  optionbyte read is skipped
        /// </summary>
        SkipOptionVerify = 0x00040000,
        /// <summary>
        /// Enum for All Api Flags UniqueIDAuth  value.
        /// Such as  using unique ID check by authentication
        /// </summary>
        UniqueIDAuth = 0x00000001,
        /// <summary>
        /// Enum for All Api Flags Verify value.
        /// Such as  verify of whole program flash memory
        /// </summary>
        Verify = 0x00010000,
        /// <summary>
        /// Enum for All Api Flags  UseVerifyCommand value.
        /// Such as  verify by verify command of whole program flash memory
        /// </summary>
        UseVerifyCommand = 0x00000080,
        /// <summary>
        /// Enum for All Api Flags  SvrOverride value.
        /// Such as SVR is necessary, communication speed is not known
        /// </summary>
        SvrOverride = 0x01000000,
        /// <summary>
        /// Enum for All Api Flags  SvrDisable value.
        /// Such as SVR procedure is performed when SvrOverride flag is specified, under the communication speed detection error conditions
        /// </summary>
        SvrDisable = 0x02000000,
        /// <summary>
        /// Enum for All Api Flags  RL78LPDF value
        /// Such as  LVD disabled of serial write. RL78 only
        /// </summary>
        RL78LPDF = 0x20000000,
        /// <summary>
        /// Enum for All Api Flags  IgnoreRange value.
        /// Such as ignore read address range at fsl.ReadBinary API. Or ignore write address range at fsl.WriteBinary API
        /// </summary>
        IgnoreRange = 0x01000000,
        /// <summary>
        /// Enum for All Api Flags  AreaChecksum value.
        /// Such as Calculates Area Checksum at fsl.ReadBinary API, not byte-by-byte comparison, calculates Area Checksum at fsl.WriteBinary API
        /// </summary>
        AreaChecksum = 0x02000000,
        /// <summary>
        /// Enum for All Api Flags  Authentication_AL2 value
        /// Such as Authenticate AL2
        /// </summary>
        Authentication_AL2 = 0x00100000,
        /// <summary>
        /// Enum for All Api Flags  Authentication_AL1 value
        /// Such as Authenticate AL1
        /// </summary>
        Authentication_AL1 = 0x00200000
    }
}
