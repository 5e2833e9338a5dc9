namespace CaltaTor.FlashProgrammer.Enums
{
    /// <summary>
    /// Algorithms available for 2nd authentication based on GDM.
    /// </summary>
    public enum ResponseAlgorithms
    {
        /// <summary>
        /// These explicit values are fixed numeric identifiers and must not be renumbered.
        /// </summary>
        HMACSHA256 = 0,
        CMACAES128 = 1,
    }
}
