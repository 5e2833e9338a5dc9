using System;

namespace Elmerex.FlashProgrammer
{
    /// <summary>
    /// Specifies the enumeration values that are reported as error.
    /// </summary>
    public enum ApiErrorCode : uint
    {
        #region Common error code

        /// <summary>Indicates this API completed successfully.</summary>
        Success = 0,
        /// <summary>Memory allocation failed.</summary>
        OutOfMemory = 0xEF000001,
        /// <summary>A fatal error occurred.</summary>
        Fatal = 0xEF00FFFF,
        /// <summary>An argument was invalid.</summary>
        InvalidArg = 0xE2000001,
        /// <summary>Invalid handle.</summary>
        InvalidHandle = 0xE2000002,
        /// <summary>Big or little endian must be specified for the tool.</summary>
        RequireEndian = 0xE2000003,
        /// <summary>Size was invalid.</summary>
        InvalidSize = 0xE2000004,
        /// <summary>An address was invalid.</summary>
        InvalidAddress = 0xE2000005,
        /// <summary>An unsupported area was specified.</summary>
        UnsupportedArea = 0xE2000006,
        /// <summary>Invalid tool configuration</summary>
        BadToolConfig = 0xE2000101,
        /// <summary>Invalid clock frequency</summary>
        BadFrequency = 0xE2000102,
        /// <summary>Invalid baudrate</summary>
        BadBaudrate = 0xE2000103,
        /// <summary>Invalid voltage</summary>
        BadVoltage = 0xE2000104,
        /// <summary>Unsupported function was called</summary>
        UnsupportedFunction = 0xE2000105,
        /// <summary>Illegal call</summary>
        IllegalCall = 0xE2000106,
        /// <summary>Invalid parameter</summary>
        RequireParameter = 0xE2000107,
        /// <summary>Need the HEX in the ROM format</summary>
        HexRomMode = 0xE2000108,
        /// <summary>The operation was canceled by the user.</summary>
        Cancel = 0xE3000001,
        /// <summary>Indicates a specified file was not found.</summary>
        FileNotFound = 0xE3000002,
        /// <summary>File open failed.</summary>
        CannotOpen = 0xE3000004,
        /// <summary>The file already exists.</summary>
        FileAlreadyExists = 0xE3000005,
        /// <summary>File save failed.</summary>
        CannotSave = 0xE3000006,
        /// <summary>Ecountered an unsupported file.</summary>
        UnsupportedFile = 0xE3000007,
        /// <summary>Invalid file</summary>
        BadFile = 0xE3000008,
        /// <summary>The password is incorrect.</summary>
        InvalidPassword = 0xE3000009,
        /// <summary>Indicates a specified data already exists.</summary>
        DataAlreadyExists = 0xE3000101,
        /// <summary>Option information was not found in the parameter file.</summary>
        OptionNotFound = 0xE3000102,
        /// <summary>Option data for the option bytes is invalid.</summary>
        BadOption = 0xE3000103,
        /// <summary>The option data exceeds the range.</summary>
        DataOverflow = 0xE3000104,
        /// <summary>Device does not respond</summary>
        NoResponse = 0xE3000105,
        /// <summary>Unsupported device was specified</summary>
        UnsupportedDevice = 0xE3000106,
        /// <summary>Specified device mismatch.</summary>
        DeviceMismatch = 0xE3000107,
        /// <summary>Target data is empty</summary>
        NoData = 0xE3000108,
        /// <summary>Capacity over</summary>
        AreaOver = 0xE3000109,
        /// <summary>Comparison mismatch</summary>
        Compare = 0xE300010A,
        /// <summary>Comparison mismatch</summary>
        CompareOption = 0xE300010B,
        /// <summary>Invalid receive packet</summary>
        RecvPacket = 0xE300010C,
        /// <summary>Invalid response and timeout</summary>
        InvalidResponse = 0xE300010D,
        /// <summary>Communication device is not found</summary>
        CommNotFound = 0xE3000201,
        /// <summary>The communication port is already being used by another process.</summary>
        CommAlreadyUsed = 0xE3000202,
        /// <summary>Failed to communicate with the device</summary>
        CommConnect = 0xE3000203,
        /// <summary>Communication error</summary>
        CommSendRecv = 0xE3000204,
        /// <summary>Got an error during communication with external device</summary>
        CommUpdate = 0xE3000205,
        /// <summary>Failed to initialize communication device</summary>
        CommInitialize = 0xE3000206,
        /// <summary>Power supply is required</summary>
        NoPowerSupply = 0xE3000207,
        /// <summary>Flash programmer does not support the communication port function</summary>
        CommNotSupported = 0xE30002FE,
        /// <summary>The device requires authentication.</summary>
        RequireAuth = 0xE3000901,
        /// <summary>Ready to accept a command</summary>
        TransitState = 0xE3000902,
        /// <summary>Power supply collision</summary>
        PowerCollision = 0xE4000001,
        /// <summary>Reset was low</summary>
        ResetLow = 0xE4000002,
        /// <summary>Time out</summary>
        RecvTimeout = 0xE4000003,
        /// <summary>Framing error</summary>
        RecvFErr = 0xE4000004,
        /// <summary>Parity error</summary>
        RecvPErr = 0xE4000005,
        /// <summary>Overrun error</summary>
        RecvOErr = 0xE4000006,
        /// <summary>Unknown</summary>
        DevUnknown = 0xE1000001,
        /// <summary>Target device returned an error</summary>
        DevFatal = 0xE1000002,
        /// <summary>Command not supported by the device</summary>
        DevNotSupported = 0xE1000003,
        /// <summary>Failed to transfer firmware</summary>
        DevSendData = 0xE1000004,
        /// <summary>Target device returned an oscillation clock error</summary>
        DevOscClock = 0xE1000005,
        /// <summary>Target device returned a CPU clock error</summary>
        DevCpuClock = 0xE1000006,
        /// <summary>Target device returned an authentication error</summary>
        DevAuthentication = 0xE1000007,
        /// <summary>Target device returned an address error</summary>
        DevAddress = 0xE1000008,
        /// <summary>Target device returned an baudrate error</summary>
        DevBaudrate = 0xE1000009,
        /// <summary>Command execution error</summary>
        DevSequencer = 0xE100000A,
        /// <summary>No response from the device</summary>
        DevConnect = 0xE100000C,
        /// <summary>Target device returned a sequence error</summary>
        DevFlow = 0xE100000D,
        /// <summary>Protection error</summary>
        DevProtection = 0xE100000E,
        /// <summary>Blank check error</summary>
        DevBlank = 0xE100000F,
        /// <summary>Verification error</summary>
        DevVerify = 0xE1000010,
        /// <summary>Write error</summary>
        DevWrite = 0xE1000011,
        /// <summary>Erase error</summary>
        DevErase = 0xE1000012,
        /// <summary>Read error</summary>
        DevRead = 0xE1000013,
        /// <summary>A previous command failed for some reason</summary>
        DevDirty = 0xE1000014,
        /// <summary>Firmware parameter error</summary>
        DevParameter = 0xE1000015
        #endregion
    }
}
