using System;

namespace CaltaTor.FlashProgrammer.DataType
{
    /// <summary>
    /// Information describing particular memory area. Memory map of
    /// device consists of multiple memory areas.
    /// </summary>
    public class MemoryAreaInfoFp6 : IMemoryAreaInfo
    {
        /// <summary>
        /// These implement IMemoryAreaInfo. The setters are used to fill the area description after
        /// construction.
        /// </summary>
        public AreaType AreaType { get; set; }

        public string DisplayName { get; set; }

        public uint StartAddress { get; set; }

        /// <summary>
        /// EndAddress is inclusive and is expected to be at or above StartAddress. Size depends on
        /// this.
        /// </summary>
        public uint EndAddress { get; set; }

        /// <summary>
        /// Gets the total number of bytes from StartAddress to EndAddress.
        /// 
        /// Note that a part can support multiple areas that
        /// can overlap the same address range. That should only be 
        /// possible if we are talking about split blocks where earlier
        /// blocks would get a remaining amount of memory in the area
        /// not used by the split block. 
        /// </summary>
        public int Size => unchecked((int)(EndAddress - StartAddress) + 1);

        /// <summary>
        /// Gets or sets if this area is only writable by security or
        /// boot-related methods (e.g. logical read or lock bits and
        /// other unusual access methods.)
        /// </summary>
        public bool ReadOnlyArea { get; set; }

        /// <summary>
        /// Gets or sets block numbers applicable for full block-read,
        /// blank check and erase.
        /// </summary>
        public BlockRange SequentialBlockNumberRange { get; set; }

        /// <summary>
        /// Gets or sets block numbers applicable for partial block-
        /// read, partial blank check and partial erase. This is the
        /// starting block number, In Descending mode, this is the LAST
        /// block of the area. In Ascending Mode, this is the FIRST block
        /// of the area.
        /// </summary>
        public int BlockSelectionStartSequentialBlockNumber { get; set; }

        /// <summary>
        /// Gets or sets block numbers applicable for partial block-
        /// read, partial blank check and partial erase.
        /// </summary>
        public BlockRange BlockSelectionRange { get; set; }

        /// <summary>
        /// Gets if the default block list is returned to C#
        /// code in descending order.
        /// </summary>
        public bool DescendingOrder { get; set; }

        /// <summary>
        /// Gets or sets information about each block in device.
        /// </summary>
        public BlockInfo[] Blocks { get; set; }
    }
}
