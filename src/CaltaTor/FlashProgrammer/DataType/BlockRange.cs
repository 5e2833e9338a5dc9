using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CaltaTor.FlashProgrammer.DataType
{
    /// <summary>
    /// Represents range of blocks inside memory area, could be
    /// inside increasing or decreasing order.
    /// </summary>
    public class BlockRange : IEnumerable<int>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BlockRange"/> class.
        /// </summary>
        /// <param name="start">Start block number.</param>
        /// <param name="end">End block number.</param>
        public BlockRange(int start, int end)
        {
            // Start and End are kept exactly as given and may be in either order. Enumeration
            // handles both orders, so no swap or validation is needed here.
            Start = start;
            End = end;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockRange"/> class.
        /// </summary>
        /// <param name="value">Tuple of range data.</param>
        public BlockRange((int Start, int End) value)
        {
            // This gives the same result as the two-argument constructor. The implicit conversion
            // from a tuple calls it, so (3, 7) can be assigned directly.
            Start = value.Start;
            End = value.End;
        }

        /// <summary>
        /// Converts tuple into a BlockRange object. This is useful
        /// for object initializers.
        /// </summary>
        /// <param name="value">Tuple of range data to convert.</param>
        /// <returns>BlockRange of Tuple representation.</returns>
        public static implicit operator BlockRange((int Start, int End) value) => new BlockRange(value);

        /// <summary>
        /// Gets or sets start address.
        /// </summary>
        public int Start { get; set; }

        /// <summary>
        /// Gets or sets end address.
        /// </summary>
        public int End { get; set; }

        /// <summary>
        /// Iterator to iterate over the range.
        /// </summary>
        /// <returns>Enumerator to step through block numbers.</returns>
        public IEnumerator<int> GetEnumerator()
        {
            // Descending ranges are still enumerated from low to high: (7, 3) yields 3, 4, 5, 6,
            // 7, the same as (3, 7). Callers that need the reverse order must reverse it
            // themselves.
            if (Start <= End)
            {
                // End is inclusive, so (5, 5) yields the single block 5.
                for (long i = Start; i <= End; i++)
                {
                    yield return (int)i;
                }
            }
            else
            {
                for (long i = End; i <= Start; i++)
                {
                    yield return (int)i;
                }
            }
        }

        /// <summary>
        /// The non-generic enumerator forwards to the generic one so that both produce the same
        /// sequence.
        /// </summary>
        [ExcludeFromCodeCoverage]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region Debug
        public override string ToString()
        {
            return $"{Start} - {End}";
        }
        #endregion Debug
    }
}
