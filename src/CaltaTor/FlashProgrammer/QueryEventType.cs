namespace CaltaTor.FlashProgrammer
{
    /// <summary>
    /// For Query event type enumeration
    /// </summary>
    public enum QueryEventType : uint
    {
        /// <summary>
        /// Enum for IDAuthentication event type value.
        /// <remarks>
        /// E.g, Display dialog, enable GDM authentication
        /// </remarks>
        /// </summary>
        IDAuthentication = 0,
    }
}
