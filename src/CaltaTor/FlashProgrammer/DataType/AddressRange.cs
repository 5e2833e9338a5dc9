/*
 * Holds an inclusive span of 32-bit addresses, where both Start and End belong to the span. It
 * offers containment and overlap tests and hex display, and Align widens the bounds in place to
 * unit boundaries.
 */
using System;
using System.Linq;

namespace CaltaTor.FlashProgrammer.DataType
{
    public struct AddressRange
    {
        public UInt32 Start { get; set; }
        public UInt32 End { get; set; }

        public AddressRange(UInt32 start, UInt32 end)
        {
            Start = start;
            End = end;
        }

        /// <summary>
        /// Computed in long so that the full span 0 to 0xFFFFFFFF gives 0x100000000 instead of
        /// wrapping; a single address gives 1.
        /// </summary>
        public long Size
        {
            get
            {
                return (long)End - Start + 1;
            }
        }

        public bool Contains(UInt32 address)
        {
            return Start <= address && address <= End;
        }

        public bool Contains(AddressRange addressRange)
        {
            return Contains(addressRange.Start) && Contains(addressRange.End);
        }

        /// <summary>
        /// Either end of the other range lies inside this one, or the other range covers this one
        /// entirely; between them these cases catch every overlap of inclusive ranges.
        /// </summary>
        public bool Overlaps(AddressRange addressRange)
        {
            return Contains(addressRange.Start) || Contains(addressRange.End)
                || (addressRange.Start <= Start && End <= addressRange.End);
        }

        public string DisplayString
        {
            get
            {
                if (Start == End)
                {
                    return $"{Start:X8}";
                }
                return $"{Start:X8} - {End:X8}";
            }
        }

        public override string ToString()
        {
            return DisplayString;
        }

        /// <summary>
        /// Align changes the struct in place, so only the variable it is called on is updated.
        /// </summary>
        public void Align(int unitSize)
        {
            Align(unitSize, unitSize);
        }

        public void Align(int startUnitSize, int endUnitSize)
        {
            Start = AlignStartAddress(Start, startUnitSize);
            End = AlignEndAddress(End, endUnitSize);
        }

        internal uint AlignStartAddress(uint address, int unitSize)
        {
            return address.AlignDown(unitSize);
        }

        internal UInt32 AlignEndAddress(UInt32 address, int unitSize)
        {
            if (unitSize == 0)
            {
                return address;
            }
            // Rounds address+1 up to a multiple of unitSize and steps back one byte, computed in
            // long and clamped to uint.MaxValue. With unit 0x400, End 0x0FFF stays 0x0FFF and End
            // 0x1000 becomes 0x13FF.
            return (uint)Math.Min(((address + 1u) + unitSize - 1) / unitSize * unitSize - 1, uint.MaxValue);
        }
    }
}
