/*
 * Provides small general helpers: membership and emptiness tests, single-value Concat, lazy
 * chunking, quoting, yes/no and byte-size text, downward alignment and dictionary upsert.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elmerex.FlashProgrammer
{
    public static class Extensions
    {
        public static bool IsAny<T>(this T value, IEnumerable<T> list)
        {
            return list.Contains(value);
        }

        /// <summary>
        /// Whether the value is Empty? (If IEnumerable/IList it can be determined.)
        /// </summary>
        public static bool Empty<T>(this IEnumerable<T> value)
        {
            return !value.Any();
        }

        public static bool IsNullOrWhiteSpace(this string src)
        {
            return string.IsNullOrWhiteSpace(src);
        }

        /// <summary>
        /// Concat a single value.
        /// When concatenating a single value to an existing IEnumerable.
        /// </summary>
        public static IEnumerable<T> Concat<T>(this IEnumerable<T> src, T value)
        {
            return src.Concat(new List<T>() { value });
        }

        public static IEnumerable<IEnumerable<T>> Chunk<T>(this IEnumerable<T> source, int chunkSize)
        {
            // A size of zero or less is treated as 1 instead of looping forever on empty chunks.
            if (chunkSize <= 0)
            {
                chunkSize = 1;
            }

            // Each pass adds another Skip to the source and enumerates it again, so chunks are
            // produced lazily and stay valid only while the source is unchanged.
            while (source.Any())
            {
                yield return source.Take(chunkSize);
                source = source.Skip(chunkSize);
            }
        }

        public static string DP(this string value, bool encloseWhenNeeded = false)
        {
            // With encloseWhenNeeded set, text without a space is returned as is. Otherwise any
            // quotes at either end are trimmed and the text is wrapped in one pair, so "a b" with
            // or without quotes becomes the same result.
            if (encloseWhenNeeded && !value.Contains(" "))
            {
                return value;
            }
            return "\"" + value.Trim('\"') + "\"";
        }

        public static string ToYesNoString(this bool value)
        {
            return value ? "Yes" : "No";
        }

        public static string ToByteSizeWithUnit(this int value)
        {
            int halfMegabyte = 524288;

            int halfMegabytes = value / halfMegabyte;
            // Sizes from 1 MB up that are whole multiples of 512 KB print in MB; 524288 alone
            // gives only one unit and falls through to "512 KB". For example, 1048576 gives "1.0
            // MB", 1536 gives "1.5 KB" and 1000 gives "1000".
            if (value % halfMegabyte == 0 && halfMegabytes >= 2)
            {
                return $"{halfMegabytes * 0.5:f1} MB";
            }
            else if (value >= 1024)
            {
                if (value % 1024 == 0)
                {
                    return $"{value / 1024} KB";
                }
                else
                {
                    return $"{value / 1024.0:f1} KB";
                }
            }
            return value.ToString();
        }

        public static uint AlignDown(this uint value, int alignSize)
        {
            if (alignSize == 0)
            {
                return value;
            }
            // The remainder is subtracted, so 0x1234 with size 0x100 gives 0x1200. A size of 0
            // returns the value unchanged instead of dividing by zero.
            return (uint)(value - value % alignSize);
        }

        public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> src, TKey key, TValue value)
        {
            if (src.ContainsKey(key))
            {
                src[key] = value;
            }
            else
            {
                src.Add(key, value);
            }
        }
    }
}
