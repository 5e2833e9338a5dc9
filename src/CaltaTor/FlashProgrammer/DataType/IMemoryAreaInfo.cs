using System;

namespace CaltaTor.FlashProgrammer.DataType
{
    /// <summary>
    /// Information describing particular memory area. Memory map of device consists of multiple
    /// memory areas.
    /// </summary>
    public interface IMemoryAreaInfo
    {
        /// <summary>
        /// Type of area. (Use flags for multiple types).
        /// </summary>
        AreaType AreaType { get; }

        /// <summary>
        /// Friendly name for area
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Starting address of first block in block range.
        /// </summary>
        uint StartAddress { get; }

        /// <summary>
        /// Ending address of last block in block range.
        /// </summary>
        uint EndAddress { get; }

        /// <summary>
        /// Gets the total number of bytes in the area.
        /// 
        /// Note that a part can support multiple areas that
        /// can overlap in the same address range. That can happen
        /// with split blocks where earlier blocks would get a remaining amount of memory in the area
        /// not used by the split block. 
        /// </summary>
        int Size { get; }
    }
}
