namespace Elmerex.FlashProgrammer
{
    /// <summary>
    /// Specifies the enumeration values that are reported as warning.
    /// </summary>
    public enum ApiWarningCode : uint
    {
        #region Common warning code

        /// <summary>Identification mismatch</summary>
        IDMismatch = 0x83000001,
        /// <summary>Configuration password mismatch</summary>
        CfpwMismatch = 0x83000002,
        /// <summary>The Data flash password mismatch</summary>
        DfpwMismatch = 0x83000003,
        /// <summary>Not verified</summary>
        IDNotSet = 0x83000101,
        /// <summary>The device does not correspond to the control firmware. Update the control firmware.</summary>
        UpdateFirmware = 0x83000201
        #endregion
    }
}
