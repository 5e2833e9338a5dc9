using System;

namespace Elmerex.FlashProgrammer
{
    /// <summary>
    /// Specifies the settings of the flash access window.
    /// </summary>
    [Flags]
    public enum AccessWindowFlags : uint
    {
        /// <summary>Password protection.</summary>
        Protection = 0x000001,
        /// <summary>Flash read area.</summary>
        Control = 0x000002
    }
}
