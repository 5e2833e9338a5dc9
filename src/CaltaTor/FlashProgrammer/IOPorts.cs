using System;

namespace CaltaTor.FlashProgrammer
{
    /// <summary>
    /// Define IO port supported in target microcontroller
    /// </summary>
    [Flags]
    public enum IOPorts : uint
    {
        /// <summary>
        /// IO5 port
        /// </summary>
        IO5 = 0x0000_0020,
        /// <summary>
        /// IO4 port
        /// </summary>
        IO4 = 0x0000_0010,
        /// <summary>
        /// IO3 port
        /// </summary>
        IO3 = 0x0000_0008,
        /// <summary>
        /// IO2 port
        /// </summary>
        IO2 = 0x0000_0004,
        /// <summary>
        /// IO1 port
        /// </summary>
        IO1 = 0x0000_0002,
        /// <summary>
        /// IO0 port
        /// </summary>
        IO0 = 0x0000_0001
    }
}
