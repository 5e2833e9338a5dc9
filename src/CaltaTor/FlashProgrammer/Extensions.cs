/*
 * General-purpose LINQ, string, number and dictionary helpers used across the programmer. Most are
 * one-line wrappers over the base library. Some build on each other: ForceSplit relies on
 * SplitFirst and on the single-item Concat overload defined here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaTor.FlashProgrammer
{
    public static class Extensions
    {
        // `en`.Contains(element) ==> en.IsAny(element)
        public static bool IsAny<T>(this T item, IEnumerable<T> items) => items.Contains(item);

        // !`en`.Any() ==> en.Empty()
        public static bool Empty<T>(this IEnumerable<T> source) => !source.Any();

        // string.IsNullOrWhiteSpace(`en`) ==> en.IsNullOrWhiteSpace()
        public static bool IsNullOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);

        // `en`.Concat(new[] { `i` }) ==> en.Concat(`i`)
        public static IEnumerable<T> Concat<T>(this IEnumerable<T> source, T item) => source.Concat(new List<T> { item });

        /// <summary>
        /// Yields consecutive slices lazily; a chunkSize of zero or less is treated as 1. Each step
        /// re-applies Skip to the source, so the source must support being enumerated more than
        /// once. Example: 10 items with size 4 give slices of 4, 4 and 2.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Chunk<T>(this IEnumerable<T> source, int chunkSize)
        {
            if (chunkSize <= 0)
            {
                chunkSize = 1;
            }
            for (; source.Any(); source = source.Skip(chunkSize))
            {
                yield return source.Take(chunkSize);
            }
        }

        /// <summary>
        /// Double quotes a string for use in a command line parameter.
        /// </summary>
        public static string DP(this string value, bool onlyIfSpace = false) => (onlyIfSpace && !value.Contains(" ")) ? value : $"\"{value.Trim('"')}\"";

        /// <summary>
        /// Convert boolean to "Yes"/"No" string.
        /// </summary>
        public static string ToYesNoString(this bool value) => value ? "Yes" : "No";

        /// <summary>
        /// MB is used only for exact multiples of 512 KB that are at least 1 MB: 1572864 is three
        /// halves and gives "1.5 MB". 524288 is a single half and falls through to "512 KB". 1536
        /// gives "1.5 KB". Values below 1024 return the bare number with no unit.
        /// </summary>
        public static string ToByteSizeWithUnit(this int size)
        {
            var halfMegabytes = size / (1024 * 512); // 0.5MB = 512KB
            if ((size % (1024 * 512)) == 0 && halfMegabytes >= 2)
            {
                return $"{0.5 * halfMegabytes:f1} MB";
            }
            else if (size >= 1024)
            {
                if ((size % 1024) == 0)
                {
                    return $"{size / 1024} KB";
                }
                return $"{size / 1024.0:f1} KB";
            }

            return size.ToString();
        }

        /// <summary>
        /// Rounds down to a multiple of alignment, using long arithmetic so uint values above
        /// int.MaxValue keep their value; for example, 0x1234 aligned to 0x100 gives 0x1200. An
        /// alignment of zero returns the value unchanged.
        /// </summary>
        public static uint AlignDown(this uint value, int alignment) => alignment == 0 ? value : (uint)((long)value - ((long)value % alignment));

        /// <summary>
        /// Upper-case hex digits, padded with zeros to at least digits characters.
        /// </summary>
        public static string ToHexString(this uint value, int digits) => value.ToString("X" + digits);

        public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary.ContainsKey(key))
            {
                dictionary[key] = value;
            }
            else
            {
                dictionary.Add(key, value);
            }
        }

        /// <summary>
        /// Split string into 2 parts at the first separator.
        /// <list type="bullet">
        ///   <item>"abc.def.ghi" ==&gt; ["abc", "def.ghi"]</item>
        ///   <item>"abc" ==&gt; ["abc"]</item>
        /// </list>
        /// </summary>
        public static IReadOnlyList<string> SplitFirst(this string value, char separator)
        {
            // The result has one element when the separator is absent and two when it is present;
            // a separator at the end gives an empty second part.
            var index = value.IndexOf(separator);
            if (index >= 0)
            {
                return [value[..index], value[(index + 1)..]];
            }
            else
            {
                return [value];
            }
        }

        /// <summary>
        /// Split string into 2 parts at the first separator.
        /// <list type="bullet">
        ///   <item>"abc.def.ghi" ==&gt; ("abc", "def.ghi")</item>
        ///   <item>"abc" ==&gt; ("abc", "")</item>
        /// </list>
        /// </summary>
        public static (string, string) ForceSplit(this string value, char separator)
        {
            // Appending "" guarantees a second element. When a separator is found there are three
            // elements and the extra "" is ignored.
            var parts = value.SplitFirst(separator).Concat("").ToArray();
            return (parts[0], parts[1]);
        }

        /// <summary>
        /// Prepends padding (0xff by default) up to length and never truncates; longer input is
        /// returned as is. When the input already is a byte[], that same array is returned.
        /// Example: [1, 2] with length 4 gives [ff, ff, 1, 2].
        /// </summary>
        public static byte[] PadLeft(this IEnumerable<byte> data, int length, byte padding = 0xff)
        {
            var bytes = data as byte[] ?? [.. data];
            if (bytes.Count() >= length)
            {
                return bytes;
            }
            return [.. Enumerable.Repeat(padding, length - bytes.Length).Concat(bytes)];
        }

        public static bool IsInRange(this int value, int min, int max) => min <= value && value <= max;

        /// <summary>
        /// The number of output rows equals the longest inner sequence, and shorter inner sequences
        /// are filled with default(T): [[1,2],[3]] gives [[1,3],[2,0]]. An empty outer sequence
        /// makes Max throw.
        /// </summary>
        public static IReadOnlyList<IReadOnlyList<T>> Transpose<T>(this IEnumerable<IEnumerable<T>> values) => Enumerable.Range(0, values.Max(s => s.Count()))
            .Select(i => values.Select(s => i >= s.Count() ? default : s.ElementAt(i)).ToList()).ToList();

        public static IEnumerable<string> ToLines(this string text)
        {
            // CRLF is collapsed first so a Windows line break produces one split rather than an
            // empty line. A lone CR or LF still splits.
            text = text.Replace("\r\n", "\n");
            return text.Split(['\r', '\n']);
        }
    }
}
