/*
 * Does set arithmetic on lists of inclusive address ranges. It converts memory areas to ranges,
 * sorts and merges them, removes or keeps sub-ranges, takes the complement over the 32-bit space
 * and flattens ranges into start/end pairs. SortAndMerge is the shared step: FilterAddress,
 * RemoveAddress, Invert and the Align helpers call it so that later steps see ordered ranges with
 * no overlaps. The Align helpers finish by cutting merged ranges at memory-area boundaries through
 * SplitByArea.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elmerex.FlashProgrammer.Type;

namespace Elmerex.FlashProgrammer
{
    public static class AddressRangeExtensions
    {
        public static IEnumerable<AddressRange> ToAddressRange(this IEnumerable<MemoryAreaInfo> src)
        {
            var addresses = new List<AddressRange>();

            foreach (var area in src)
            {
                addresses.Add(new AddressRange(area.Address, area.EndAddress));
            }

            // Areas that touch or overlap come out as one merged range.
            return addresses.SortAndMerge();
        }

        public static IEnumerable<uint> ToUIntList(this AddressRange src)
        {
            var addresses = new List<uint>();

            addresses.Add(src.Start);
            addresses.Add(src.End);

            return addresses;
        }

        /// <summary>
        /// Flattens each range into a start and end pair, so n ranges give 2n values in order:
        /// start0, end0, start1, end1 and so on.
        /// </summary>
        public static IEnumerable<uint> ToUIntList(this IEnumerable<AddressRange> src)
        {
            var values = new List<uint>();

            foreach (var addr in src)
            {
                values.AddRange(addr.ToUIntList());
            }

            return values;
        }

        public static IEnumerable<AddressRange> SortAndMerge(this IEnumerable<AddressRange> src)
        {
            var values = new List<AddressRange>();

            // Sorting by Start means each incoming range can only extend or follow the last kept
            // range, so one pass is enough.
            foreach (var address in src.OrderBy(s => s.Start))
            {
                if (!values.Any())
                {
                    values.Add(address);
                    continue;
                }

                int lastIndex = values.Count - 1;

                // The 1UL widens the sum to 64 bits, so End 0xFFFFFFFF does not wrap to 0.
                // Adjacent ranges also merge: [0x000-0x0FF] and [0x100-0x1FF] become
                // [0x000-0x1FF].
                if (address.Start <= values[lastIndex].End + 1UL)
                {
                    // Update sequential addresses
                    if (values[lastIndex].End < address.End)
                    {
                        // A range that lies inside the last kept range changes nothing; only a
                        // larger End extends it.
                        values[lastIndex] = new AddressRange(values[lastIndex].Start, address.End);
                    }
                }
                else
                {
                    // Update other addresses
                    values.Add(address);
                }
            }

            return values;
        }


        /// <summary>
        /// Keeps only the parts of src that fall inside filterValue by removing the complement of
        /// the filter. For example, src [0x0-0xFFF] with filter [0x100-0x1FF] inverts the filter to
        /// [0x0-0xFF] and [0x200-0xFFFFFFFF], which leaves [0x100-0x1FF]. An empty filter returns
        /// src unchanged.
        /// </summary>
        public static IEnumerable<AddressRange> FilterAddress(this IEnumerable<AddressRange> src, IEnumerable<AddressRange> filterValue)
        {
            if (!filterValue.Empty())
            {
                return src.RemoveAddress(filterValue.SortAndMerge().Invert());
            }

            return src;
        }

        /// <summary>
        /// The cases are tested in order, so each later branch can assume that the earlier ones
        /// failed. The result is zero, one or two pieces.
        /// </summary>
        public static IEnumerable<AddressRange> RemoveAddress(this AddressRange src, AddressRange removeValue)
        {
            if (!removeValue.Overlaps(src))
            {
                return new[] { src };
            }
            else if (removeValue.Contains(src))
            {
                return new AddressRange[] { };
            }
            else if (removeValue.Contains(src.Start))
            {
                // The removed range covers the start, so only the tail is kept. For example, src
                // [0x100-0x1FF] minus [0x000-0x17F] leaves [0x180-0x1FF].
                return new[] { new AddressRange(removeValue.End + 1, src.End) };
            }
            else if (removeValue.Contains(src.End))
            {
                return new[] { new AddressRange(src.Start, removeValue.Start - 1) };
            }

            // The removed range lies strictly inside src, so both sides are kept. For example,
            // [0x100-0x1FF] minus [0x140-0x14F] leaves [0x100-0x13F] and [0x150-0x1FF].
            return new[]
            {
                new AddressRange(src.Start, removeValue.Start - 1),
                new AddressRange(removeValue.End + 1, src.End)
            };

        }

        public static IEnumerable<AddressRange> RemoveAddress(this IEnumerable<AddressRange> src, AddressRange removeValue)
        {
            return src.SelectMany(s => s.RemoveAddress(removeValue));
        }

        public static IEnumerable<AddressRange> RemoveAddress(this IEnumerable<AddressRange> src, IEnumerable<AddressRange> removeValues)
        {
            // The removals are merged first and then applied one after another; each step feeds
            // its lazy result into the next.
            return removeValues.SortAndMerge().Aggregate(src, (s, removeValue) => s.RemoveAddress(removeValue));
        }

        /// <summary>
        /// Returns the gaps between the merged ranges across 0 to 0xFFFFFFFF. An empty input gives
        /// the whole space, and [0x100-0x1FF] gives [0x0-0xFF] and [0x200-0xFFFFFFFF].
        /// </summary>
        public static IEnumerable<AddressRange> Invert(this IEnumerable<AddressRange> src)
        {
            var values = new List<AddressRange>();
            // This is a long so that End + 1 can reach 0x100000000 when a range ends at
            // 0xFFFFFFFF.
            var startAddress = (long)0;

            foreach (var range in src.SortAndMerge())
            {
                // A range starting at the current gap start leaves no gap, so nothing is added;
                // this covers a range at address 0.
                if (startAddress != range.Start)
                {
                    values.Add(new AddressRange((uint)startAddress, range.Start - 1));
                }
                startAddress = range.End + 1L;
            }

            // This check fails only when the last range ended at 0xFFFFFFFF, so in that case no
            // trailing gap is added.
            if (startAddress <= 0xFFFFFFFF)
            {
                values.Add(new AddressRange((uint)startAddress, UInt32.MaxValue));
            }

            return values;
        }

        /// <summary>
        /// Expand and merge the address range according to the erase unit.
        /// </summary>
        public static IEnumerable<AddressRange> AlignEraseUnit(this IEnumerable<AddressRange> src, DeviceInfo devInfo)
        {
            var values = new List<AddressRange>();

            foreach (var range in src)
            {
                range.Align(devInfo.Memory.GetEraseUnitSize(range.Start), devInfo.Memory.GetEraseUnitSize(range.End));
                values.Add(range);
            }
            // Merges the ranges and then cuts any range that starts and ends in different memory
            // areas.
            return values.SortAndMerge().SplitByArea(devInfo.Memory);
        }

        /// <summary>
        /// Expand and merge the address range according to the write unit.
        /// </summary>
        public static IEnumerable<AddressRange> AlignWriteUnit(this IEnumerable<AddressRange> src, DeviceInfo devInfo)
        {
            var values = new List<AddressRange>();

            foreach (var range in src)
            {
                range.Align(devInfo.Memory.GetWriteUnitSize(range.Start), devInfo.Memory.GetWriteUnitSize(range.End));
                values.Add(range);
            }
            return values.SortAndMerge().SplitByArea(devInfo.Memory);
        }

        /// <summary>
        /// Expand and merge the address range according to the checksum unit.
        /// </summary>
        public static IEnumerable<AddressRange> AlignCheckSumUnit(this IEnumerable<AddressRange> src, DeviceInfo devInfo)
        {
            var values = new List<AddressRange>();

            foreach (var range in src)
            {
                range.Align(devInfo.Memory.GetCheckSumUnitSize(range.Start), devInfo.Memory.GetCheckSumUnitSize(range.End));
                values.Add(range);
            }

            return values.SortAndMerge().SplitByArea(devInfo.Memory);
        }

        /// <summary>
        /// A range whose start and end fall in different areas is split once, at the last address
        /// of the start address's area; other ranges pass through unchanged.
        /// </summary>
        public static IEnumerable<AddressRange> SplitByArea(this IEnumerable<AddressRange> src, MemoryInfo memoryInfo)
        {
            var values = new List<AddressRange>();

            foreach (var range in src)
            {
                var startArea = memoryInfo.GetAreaInfo(range.Start);
                var endArea = memoryInfo.GetAreaInfo(range.End);

                if (startArea.Area != endArea.Area)
                {
                    var edge = memoryInfo.GetAddress(startArea.Area);
                    values.Add(new AddressRange(range.Start, edge.End));
                    values.Add(new AddressRange(edge.End + 1, range.End));
                }
                else
                {
                    values.Add(range);
                }
            }

            return values;
        }
    }
}
