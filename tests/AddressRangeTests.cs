/*
 * Checks the inclusive 32-bit address range type and the helpers on lists of ranges. Single ranges
 * are aligned to blocks, tested for containment and overlap, and formatted. Lists are sorted and
 * merged, cut by removal, inverted over the whole address space and filtered, and the tests
 * include edge cases at zero and at uint.MaxValue.
 */
using CaltaTor.FlashProgrammer.DataType;
using Xunit;

namespace CaltaTor.FlashProgrammer.Tests
{
    public class AddressRangeTests
    {
        /// <summary>
        /// Shorthand used throughout the tests; both ends of the range are inclusive.
        /// </summary>
        static AddressRange R(uint start, uint end) => new(start, end);

        [Fact]
        public void RangeAlignsContainsAndOverlaps()
        {
            var range = R(0x1234, 0x1234);
            // Align widens the range outward to whole 0x100 blocks, so 0x1234–0x1234 becomes
            // 0x1200–0x12FF, with a size of 0x100.
            range.Align(0x100);
            Assert.Equal(R(0x1200, 0x12FF), range);
            Assert.Equal(0x100, range.Size);
            Assert.Equal("00001200 - 000012FF", range.DisplayString);
            // A range of a single address prints as one eight-digit hex address instead of a
            // start–end pair.
            Assert.Equal("00000010", R(0x10, 0x10).ToString());
            Assert.True(R(0, 0xFF).Contains(R(0x10, 0x20)));
            Assert.True(R(0x10, 0x20).Overlaps(R(0, 0xFF)));
            // 0x20 and 0x21 are adjacent, but because the ends are inclusive these ranges do not
            // overlap.
            Assert.False(R(0x10, 0x20).Overlaps(R(0x21, 0xFF)));
        }

        [Fact]
        public void SortAndMergeJoinsTouchingRanges()
        {
            // Ranges are sorted by start, and ranges that overlap or touch are joined. 0–FF and
            // 100–1FF become 0–1FF, 10–20 is absorbed, and 300–3FF stays apart because of the gap
            // 200–2FF.
            Assert.Equal(new[] { R(0, 0x1FF), R(0x300, 0x3FF) }, new[] { R(0x300, 0x3FF), R(0x100, 0x1FF), R(0, 0xFF), R(0x10, 0x20) }.SortAndMerge());
            Assert.Empty(Array.Empty<AddressRange>().SortAndMerge());
            // These ranges end at uint.MaxValue, where there is no 32-bit address after the end,
            // yet they still merge into one range.
            Assert.Equal(new[] { R(0xFFFF0000, uint.MaxValue) }, new[] { R(0xFFFF0000, 0xFFFFFEFF), R(0xFFFFFF00, uint.MaxValue), R(0xFFFFFFF0, uint.MaxValue) }.SortAndMerge());
        }

        [Fact]
        public void RemoveAddressSplitsTrimsAndDrops()
        {
            // Removing a part from the middle splits the range in two, removing either end trims
            // it, and removing a cover that reaches past it drops it completely.
            Assert.Equal(new[] { R(0, 0x0F), R(0x20, 0xFF) }, R(0, 0xFF).RemoveAddress(R(0x10, 0x1F)));
            Assert.Equal(new[] { R(0x80, 0xFF) }, R(0, 0xFF).RemoveAddress(R(0, 0x7F)));
            Assert.Equal(new[] { R(0, 0x7F) }, R(0, 0xFF).RemoveAddress(R(0x80, 0x1FF)));
            Assert.Empty(R(0x10, 0x20).RemoveAddress(R(0, 0xFF)));
            Assert.Equal(new[] { R(0, 0xFF) }, R(0, 0xFF).RemoveAddress(R(0x100, 0x1FF)));
            // The ranges to remove may come unsorted, and both are applied: taking away 10–1F and
            // 20–3F from 0–FF leaves 0–F and 40–FF.
            Assert.Equal(new[] { R(0, 0x0F), R(0x40, 0xFF) }, new[] { R(0, 0xFF) }.RemoveAddress(new[] { R(0x20, 0x3F), R(0x10, 0x1F) }));
        }

        [Fact]
        public void InvertAndFilterKeepTheGaps()
        {
            // Invert gives the gaps inside 0..uint.MaxValue. An empty list inverts to the whole
            // space, and the whole space inverts to nothing.
            Assert.Equal(new[] { R(0, 0xFF), R(0x200, uint.MaxValue) }, new[] { R(0x100, 0x1FF) }.Invert());
            Assert.Equal(new[] { R(0, uint.MaxValue) }, Array.Empty<AddressRange>().Invert());
            Assert.Empty(new[] { R(0, uint.MaxValue) }.Invert());
            // FilterAddress keeps only the overlap with the filter ranges. An empty filter list
            // leaves the input unchanged.
            Assert.Equal(new[] { R(0x80, 0xFF) }, new[] { R(0, 0xFF) }.FilterAddress(new[] { R(0x80, 0x17F) }));
            Assert.Equal(new[] { R(0, 0xFF) }, new[] { R(0, 0xFF) }.FilterAddress(Array.Empty<AddressRange>()));
            // Each range is flattened into its start and end, in order.
            Assert.Equal(new uint[] { 0, 0xFF, 0x200, 0x2FF }, new[] { R(0, 0xFF), R(0x200, 0x2FF) }.ToUIntList());
        }
    }
}
