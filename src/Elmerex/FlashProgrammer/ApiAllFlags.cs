namespace Elmerex.FlashProgrammer
{
    /// <summary>
    /// A set of flags that are to be used API methods.
    /// </summary>
    internal enum ApiAllFlags : uint
    {
        /// <summary>Not specified flag.</summary>
        None = 0,
        /// <summary>Performs an off-line operation, not programming with a device.</summary>
        Offline = 0x00000001,
        /// <summary>Indicates big-endian.</summary>
        EndianBig = 0x00000004,
        /// <summary>Indicates little-endian.</summary>
        EndianLittle = 0x00000002,
        /// <summary>Forces an update of the communication port list.</summary>
        ForceUpdate = 0x80000000,
        /// <summary>Uses device parameters instead of a device definition file.</summary>
        ForceConnect = 0x00000010,
        /// <summary>Enables the low voltage mode.</summary>
        LowVoltage = 0x00000008,
        /// <summary>Uses a unique ID to authenticate.</summary>
        UniqueIDAuth = 0x00000001,
        /// <summary>Does not erase before writing.</summary>
        NoErase = 0x00000020,
        /// <summary>Verifies data when writing.</summary>
        Verify = 0x00010000,
        /// <summary>Verifies a command.</summary>
        VerifyCommand = 0x00000080,
        /// <summary>Reads only non-blank data.</summary>
        PartialRead = 0x00000100,
        /// <summary>Overwrites an existing file if it exists.</summary>
        Overwrite = 0x00000200,
        /// <summary>Encrypts when saving a file.</summary>
        Encrypt = 0x00100000,
        /// <summary>Fills a code area with a padding code</summary>
        FillCode = 0x1000,
        /// <summary>Fills a data area with a padding code</summary>
        FillData = 0x2000,
        /// <summary>Fills an option area with a padding code</summary>
        FillOption = 0x4000,
        /// <summary>Enables the blank check after erasing.</summary>
        BlankCheck = 0x00000400,
        /// <summary>Skips the ID verification.</summary>
        SkipIDVerify = 0x00020000,
        /// <summary>Performs the check only.</summary>
        CheckOnly = 0x10000000,
        /// <summary>Skips the option verification.</summary>
        SkipOptionVerify = 0x00040000,
        /// <summary>DTR reset level.</summary>
        ComResetDtr = 0x04000000,
        /// <summary>Reverses DTR reset level.</summary>
        ComResetDtrInvert = 0x08000000,
        /// <summary>RTS reset level.</summary>
        ComResetRts = 0x01000000,
        /// <summary>Reverses RTS reset level.</summary>
        ComResetRtsInvert = 0x02000000,
        /// <summary>Uses the default clock.</summary>
        DefaultClock = 0x0800
    }
}
