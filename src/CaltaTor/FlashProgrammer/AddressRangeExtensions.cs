/*
 * Turns memory-area descriptions into sorted, merged address ranges and provides set operations on
 * them: merge, complement over the 32-bit space, subtraction and intersection. Other helpers widen
 * ranges to the erase or write unit sizes that the device reports at their ends, then cut them
 * where memory areas change. Most operations return a freshly merged list, so adjacent or
 * overlapping input is tolerated; the RemoveAddress overloads return deferred LINQ sequences.
 */
using CaltaTor.FlashProgrammer.DataType;

namespace CaltaTor.FlashProgrammer
{
    /// <summary>
    /// アドレス範囲拡張クラス
    /// </summary>
    public static class AddressRangeExtensions
    {
        /// <summary>
        /// エリア範囲をアドレス範囲に変換
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static IEnumerable<AddressRange> ToAddressRange(this IEnumerable<MemoryAreaInfo> e)
        {
            // Collects one range per area before merging, so touching or overlapping areas come
            // back as a single range.
            List<AddressRange> list = new();

            foreach (var item in e)
            {
                list.Add(new AddressRange(item.StartAddress, item.EndAddress));
            }

            return SortAndMerge(list);
        }

        /// <summary>
        /// Flattens a range into its two bounds, Start first and then End.
        /// </summary>
        public static IEnumerable<uint> ToUIntList(this AddressRange e)
        {
            return [e.Start, e.End];
        }

        /// <summary>
        /// Concatenates the bound pairs in input order, e.g. [0x00-0xFF] and [0x200-0x2FF] give
        /// 0x00, 0xFF, 0x200, 0x2FF.
        /// </summary>
        public static IEnumerable<uint> ToUIntList(this IEnumerable<AddressRange> e)
        {
            List<uint> list = new();

            foreach (var item in e)
            {
                list.AddRange(item.ToUIntList());
            }

            return list;
        }

        /// <summary>
        /// Sorts by Start, then folds each range into the last kept one when it overlaps or
        /// directly follows it, e.g. [0x00-0x0F] and [0x10-0x1F] become [0x00-0x1F], while
        /// [0x00-0x0F] and [0x12-0x1F] stay apart.
        /// </summary>
        public static IEnumerable<AddressRange> SortAndMerge(this IEnumerable<AddressRange> e)
        {
            List<AddressRange> cur = new();

            foreach (var next in e.OrderBy(s => s.Start))
            {
                if (!cur.Any())
                {
                    cur.Add(next);
                    continue;
                }

                int end = cur.Count - 1;

                // Adding 1L widens to long, so an End of uint.MaxValue cannot wrap to 0 and merge
                // everything that follows.
                if (next.Start <= cur[end].End + 1L)
                {
                    // A range lying wholly inside the kept one leaves its End unchanged.
                    if (cur[end].End < next.End)
                    {
                        cur[end] = new AddressRange(cur[end].Start, next.End);
                    }
                }
                else
                {
                    cur.Add(next);
                }
            }

            return cur;
        }

        /// <summary>
        /// ファイルデータからROMデータと一致する範囲を除外
        /// </summary>
        /// <param name="e"></param>
        /// <param name="i"></param>
        /// <returns></returns>
        public static IEnumerable<AddressRange> FilterAddress(this IEnumerable<AddressRange> e, IEnumerable<AddressRange> i)
        {
            // The result keeps only the parts of e that fall inside i: it subtracts everything
            // outside i, which is the complement of i. An empty i returns e untouched.
            if (!i.Empty())
            {
                return e.RemoveAddress(i.SortAndMerge().Invert());
            }

            return e;
        }

        /// <summary>
        /// Subtracts i from one range in one of five cases: no overlap, full cover, cover of the
        /// start only, cover of the end only, or a hole in the middle. For example, [0x00-0xFF]
        /// minus [0x40-0x7F] leaves [0x00-0x3F] and [0x80-0xFF].
        /// </summary>
        public static IEnumerable<AddressRange> RemoveAddress(this AddressRange e, AddressRange i)
        {
            if (!i.Overlaps(e))
            {
                return [e];
            }

            if (i.Contains(e))
            {
                return [];
            }

            if (i.Contains(e.Start))
            {
                return [new(i.End + 1u, e.End)];
            }

            if (i.Contains(e.End))
            {
                return [new(e.Start, i.Start - 1u)];
            }

            return [
                new(e.Start, i.Start - 1u),
                new(i.End + 1u, e.End)
            ];
        }

        public static IEnumerable<AddressRange> RemoveAddress(this IEnumerable<AddressRange> e, AddressRange i)
        {
            var removeValue = i;
            return e.SelectMany(s => s.RemoveAddress(removeValue));
        }

        public static IEnumerable<AddressRange> RemoveAddress(this IEnumerable<AddressRange> e, IEnumerable<AddressRange> i)
        {
            // Merges the ranges to remove first, then subtracts them one after another from the
            // running result; nothing is evaluated until the sequence is enumerated.
            return i.SortAndMerge().Aggregate(e, (s, removeValue) => s.RemoveAddress(removeValue));
        }

        /// <summary>
        /// Returns the gaps over 0..uint.MaxValue. For example, [0x100-0x1FF] gives [0x00-0xFF] and
        /// [0x200-0xFFFFFFFF], and empty input gives the whole space.
        /// </summary>
        public static IEnumerable<AddressRange> Invert(this IEnumerable<AddressRange> e)
        {
            List<AddressRange> list = new();
            // Kept as long so that End + 1 can reach 2^32 after a range ending at uint.MaxValue.
            long i = 0;

            foreach (var item in e.SortAndMerge())
            {
                if (i != item.Start)
                {
                    list.Add(new((uint)i, item.Start - 1u));
                }

                i = item.End + 1L;
            }

            // Skipped when the last range ends at uint.MaxValue, because i is then 2^32 and no
            // tail gap remains.
            if (i <= uint.MaxValue)
            {
                list.Add(new((uint)i, uint.MaxValue));
            }

            return list;
        }

        public static IEnumerable<AddressRange> AlignEraseUnit(this IEnumerable<AddressRange> e, DeviceInfo i)
        {
            List<AddressRange> list = new();

            foreach (AddressRange item in e)
            {
                // Align is given the unit size at the range's start and at its end, since the two
                // ends can lie in areas with different unit sizes.
                item.Align(i.Memory.GetEraseUnitSize(item.Start), i.Memory.GetEraseUnitSize(item.End));
                list.Add(item);
            }

            // Merging is needed because widened ranges can now touch or overlap, and splitting
            // keeps each result inside one area type.
            return list.SortAndMerge().SplitByArea(i.Memory);
        }

        public static IEnumerable<AddressRange> AlignWriteUnit(this IEnumerable<AddressRange> e, DeviceInfo i)
        {
            List<AddressRange> list = new();

            foreach (AddressRange item in e)
            {
                // Same as the erase path, but uses the write unit size at each end.
                item.Align(i.Memory.GetWriteUnitSize(item.Start), i.Memory.GetWriteUnitSize(item.End));
                list.Add(item);
            }

            return list.SortAndMerge().SplitByArea(i.Memory);
        }

        /// <summary>
        /// メモリエリア単位で分割
        /// </summary>
        public static IEnumerable<AddressRange> SplitByArea(this IEnumerable<AddressRange> e, MemoryInfo i)
        {
            List<AddressRange> list = new();

            foreach (var item in e)
            {
                // Each range is classified by the area info at its first and its last address.
                MemoryAreaInfo start = i.GetAreaInfo(item.Start);
                MemoryAreaInfo end = i.GetAreaInfo(item.End);

                if (start.AreaType != end.AreaType)
                {
                    // A range whose ends lie in different area types is cut into two at the end of
                    // the area holding its start.
                    AddressRange alignedRange = i.GetAddress(start.AreaType);
                    list.Add(new(item.Start, alignedRange.End));
                    list.Add(new(alignedRange.End + 1u, item.End));
                }
                else
                {
                    list.Add(item);
                }
            }

            return list;
        }
    }
}
