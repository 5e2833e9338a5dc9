using static CaltaTor.FlashProgrammer.Native.NativeType;
using System;

namespace CaltaTor.FlashProgrammer.DataType
{
    public class MemoryAreaInfo : IMemoryAreaInfo
    {
        /// <summary>
        /// Area type
        /// </summary>
        public AreaType Area { get; }

        public AreaType AreaType => Area;
        /// <summary>
        /// Start addresses of memory areas
        /// </summary>
        public UInt32 Address { get; }

        public uint StartAddress => Address;
        /// <summary>
        /// Size of memory area (in bytes)
        /// </summary>
        public int Size { get; }

        /// <summary>
        /// For example, an area at 0x1000 with Size 0x400 ends at 0x13FF. A Size of 0 gives Address
        /// - 1.
        /// </summary>
        public uint EndAddress => (uint)(Address + Size - 1);

        public AddressRange Range => new AddressRange(Address, EndAddress);

        /// <summary>
        /// Falls back to the whole area when the area cannot be erased.
        /// </summary>
        public int BlockSize => EraseUnitSize > 0 ? EraseUnitSize : Size;

        public int WriteUnitSize { get; }
        /// <summary>
        /// Block size (in bytes) for erasure. Vaue will be 0 if erase is not supported.
        /// </summary>
        public int EraseUnitSize { get; }
        /// <summary>
        /// Block size (in bytes) for checksum calculation. Value will always be n*BlockSize.
        /// </summary>
        public int RangeCheckSumUnitSize { get; internal set; }
        /// <summary>
        /// Memory attributes
        /// </summary>
        public MemoryAttributeTypes Attribute { get; }

        /// <summary>
        /// A unit size of 0 from the native data means the operation is not supported.
        /// </summary>
        public bool SupportsWrite => WriteUnitSize > 0;

        public bool SupportsErase => EraseUnitSize > 0;

        public bool SupportsBlankCheck { get; internal set; }
        public bool SupportsCheckSum { get; internal set; }

        public string Name { get; internal set; } = "";

        public string DisplayName => Name;

        /// <summary>
        /// Checksum unit size (in bytes) the device reports for this area.
        /// </summary>
        internal int SumUnitSize { get; }

        internal MemoryAreaInfo(RFP_MemoryAreaInfo nativeData)
        {
            Area = (AreaType)nativeData.area;
            Address = nativeData.address;
            // Native sizes are cast to int, so values above int.MaxValue turn negative.
            Size = (int)nativeData.size;
            WriteUnitSize = (int)nativeData.write_unitsize;
            EraseUnitSize = (int)nativeData.erase_unitsize;
            SumUnitSize = (int)nativeData.sum_unitsize;
            Attribute = (MemoryAttributeTypes)nativeData.attribute;
        }
    }
}
