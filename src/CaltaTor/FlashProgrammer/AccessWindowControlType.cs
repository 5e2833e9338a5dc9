namespace CaltaTor.FlashProgrammer
{
    /// <summary>
    /// Read or Write Access Windows function in outside or inside area.
    /// </summary>
    public enum AccessWindowControlType
    {
        /// <summary>
        /// Use the address on access window control function. 
        /// </summary>
        Outside = 0,
        /// <summary>
        /// Use 0x00000 - 0x01fff address on access window control function. 
        /// </summary>
        Inside = 1
    }
}
