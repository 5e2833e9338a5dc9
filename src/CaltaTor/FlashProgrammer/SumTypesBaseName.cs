using System;

namespace CaltaTor.FlashProgrammer
{
    /// <summary>
    /// Define CheckSum method for verify operation such as write or
    /// area-parameter-check
    /// </summary>
    [Flags]
    public enum SumTypesBaseName : uint
    {
        /// <summary>
        /// No CheckSum
        /// </summary>
        SUMTYPE_NULL = 0x0000_0000,
        /// <summary>
        /// 32bit unsigned integer add
        /// </summary>
        SUMTYPE_ADD32 = 0x0000_0001,
        /// <summary>
        /// 32bit unsigned integer CRC
        /// </summary>
        SUMTYPE_CRC32 = 0x0000_0002,
        /// <summary>
        /// 16bit unsigned integer subtract
        /// </summary>
        SUMTYPE_SUB16 = 0x0000_0004,
        /// <summary>
        /// 16bit unsigned integer CRC
        /// </summary>
        SUMTYPE_CRC16 = 0x0000_0008,
        /// <summary>
        /// 16bit unsigned integer K0S
        /// </summary>
        SUMTYPE_K0S = 0x0000_0010,
        /// <summary>
        /// 16bit unsigned integer add
        /// </summary>
        SUMTYPE_ADD16 = 0x0000_0020,
    }
}
