/*
 * Lists flash memory area groups as unsigned 32-bit values; without a Flags attribute, each member
 * names a single group.
 */
using System;

namespace CaltaTor.FlashProgrammer
{
    /// <summary>
    /// Area Group Type for flash memory
    /// </summary>
    public enum AreaGroupType : uint
    {
        None = 0x0000_0000,
        Code = 0x0000_0001,
        Data = 0x0000_0010,
        UserBoot = 0x0000_0100,
        ExtraData = 0x0000_0200,
        Config = 0x0001_0000,
        Security = 0x0002_0000,
        BlockProtection = 0x0004_0000,
        Product = 0x0010_0000,
        EraseCounter = 0x0020_0000,
        /// <summary>
        /// Its value, 0x0030_0000, has the same bits as Product and EraseCounter together, so a
        /// bitwise test for either one also matches ExternalFlash.
        /// </summary>
        ExternalFlash = 0x0030_0000
    }
}
