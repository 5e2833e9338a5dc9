using System.Globalization;
using CaltaTor.FlashProgrammer.DataType;

namespace CaltaTor.FlashProgrammer.CommandLine
{
    public static class ParameterConverter
    {
        /// <summary>
        /// The input is lowercased with the invariant culture before lookup, so table keys must be
        /// lowercase to match: "Fast" finds the key "fast". An unknown value is reported using the
        /// text as the caller gave it.
        /// </summary>
        public static TEnum ToEnum<TEnum>(string value, IReadOnlyDictionary<string, TEnum> table) where TEnum : Enum
        {
            var key = value.ToLowerInvariant();
            if (!table.ContainsKey(key))
            {
                throw new ArgumentException(Messages.Cli.InvalidValue(value));
            }
            return table[key];
        }

        /// <summary>
        /// Removes a leading "0x" and a trailing "h", ignoring case, and both can go at once:
        /// "0x1Fh" becomes "1F".
        /// </summary>
        private static string TrimHexAffix(string src)
        {
            if (src.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                src = src[2..];
            }

            if (src.EndsWith("h", StringComparison.OrdinalIgnoreCase))
            {
                src = src[..^1];
            }

            return src;
        }

        public static byte[] ToBytes(string src)
        {
            src = TrimHexAffix(src);

            // Each byte needs two hex digits, so an odd count is rejected: "0xABC" trims to "ABC"
            // and fails. The message quotes the trimmed text.
            if (src.Length % 2 == 1)
            {
                throw new ArgumentException(Messages.Cli.InvalidValue(src));
            }

            try
            {
                var dst = new byte[src.Length / 2];

                // Reads pairs of hex digits left to right: "0A1b" gives {0x0A, 0x1B}. Text that is
                // empty after trimming gives an empty array.
                for (int i = 0; i < dst.Length; ++i)
                {
                    dst[i] = Convert.ToByte(src.Substring(2 * i, 2), 16);
                }

                return dst;
            }
            catch (Exception e)
            {
                throw new ArgumentException(Messages.Cli.InvalidValue(src), e);
            }
        }

        /// <summary>
        /// Always parses as hex, so "10" gives 16, not 10. Blank text gives 0, and more than eight
        /// hex digits overflows into an ArgumentException.
        /// </summary>
        public static uint ToUInt(string src)
        {
            if (src.IsNullOrWhiteSpace())
            {
                return 0;
            }

            try
            {
                return Convert.ToUInt32(TrimHexAffix(src), 16);
            }
            catch (Exception e)
            {
                throw new ArgumentException(Messages.Cli.InvalidValue(src), e);
            }
        }

        /// <summary>
        /// Empty entries are dropped, so "10,,20" gives {16, 32}.
        /// </summary>
        public static uint[] ToUIntArray(string src)
        {
            return src.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(ToUInt).ToArray();
        }

        public static uint ToAddress(string src)
        {
            return ToUInt(src);
        }

        /// <summary>
        /// Needs exactly two hex values with start not above end: "0,FF" gives 0 to 255. Equal
        /// bounds are allowed.
        /// </summary>
        public static AddressRange ToAddressRange(string src)
        {
            var arr = ToUIntArray(src);

            if (arr.Length != 2)
            {
                throw new ArgumentException(Messages.Cli.InvalidValue(src));
            }

            if (arr[0] > arr[1])
            {
                throw new ArgumentException(Messages.Cli.InvalidValue(src));
            }

            return new AddressRange(arr[0], arr[1]);
        }

        /// <summary>
        /// Reads consecutive pairs: "0,F,100,1FF" gives two ranges. An empty string gives an empty
        /// list. Any reversed pair rejects the whole input.
        /// </summary>
        public static IEnumerable<AddressRange> ToAddressRangeList(string src)
        {
            var arr = ToUIntArray(src);

            if (arr.Length % 2 != 0)
            {
                throw new ArgumentException(Messages.Cli.InvalidValue(src));
            }

            var ret = new List<AddressRange>();

            for (int i = 0; i < arr.Length; i += 2)
            {
                if (arr[i] > arr[i + 1])
                {
                    throw new ArgumentException(Messages.Cli.InvalidValue(src));
                }

                ret.Add(new AddressRange(arr[i], arr[i + 1]));
            }

            return ret;
        }

        public static string ToFilePath(string src)
        {
            return FilePath.GetFullPath(src);
        }

        /// <summary>
        /// A case-sensitive suffix K multiplies by 1000 and M by 1000000. The number itself is
        /// decimal and may have a fraction: "1.5M" gives 1500000. A bare "K" is rejected.
        /// </summary>
        public static int ToIntegerWithUnit(string src)
        {
            if (src.IsNullOrWhiteSpace())
            {
                return 0;
            }

            try
            {
                var unit = src.Last();
                var val = src;
                int multiplier = 1;

                if (unit == 'K')
                {
                    val = val[..^1];
                    multiplier = 1000;
                }
                else if (unit == 'M')
                {
                    val = val[..^1];
                    multiplier = 1000000;
                }

                if (val.IsNullOrWhiteSpace())
                {
                    throw new ArgumentException();
                }

                return ToIntegerWithFloatingPoint(val, multiplier);
            }
            catch (Exception e)
            {
                throw new ArgumentException(Messages.Cli.InvalidValue(src), e);
            }
        }

        /// <summary>
        /// Scales and rounds to the nearest integer: "2.5" with mul 1000 gives 2500. A negative
        /// result is rejected.
        /// </summary>
        public static int ToIntegerWithFloatingPoint(string src, int mul)
        {
            if (src.IsNullOrWhiteSpace())
            {
                return 0;
            }

            try
            {
                var ret = (int)Math.Round(ToDouble(src) * mul);

                if (ret < 0)
                {
                    throw new ArgumentException(Messages.Cli.InvalidValue(src));
                }

                return ret;
            }
            catch (Exception e)
            {
                throw new ArgumentException(Messages.Cli.InvalidValue(src), e);
            }
        }

        /// <summary>
        /// Parses decimal text, unlike the hex ToUInt, so "10" gives 10.
        /// </summary>
        public static int ToInteger(string src)
        {
            if (src.IsNullOrWhiteSpace())
            {
                return 0;
            }

            try
            {
                return int.Parse(src);
            }
            catch (Exception e)
            {
                throw new ArgumentException(Messages.Cli.InvalidValue(src), e);
            }
        }

        /// <summary>
        /// Never throws on bad text. Blank or unparsable input such as "abc" returns def.
        /// </summary>
        public static int ToIntegerOrDefault(string src, int def = 0)
        {
            if (src.IsNullOrWhiteSpace())
            {
                return def;
            }

            if (int.TryParse(src, out var ret))
            {
                return ret;
            }

            return def;
        }

        public static int[] ToIntegerArray(string src)
        {
            return src.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(ToInteger).ToArray();
        }

        /// <summary>
        /// Commas become dots before the invariant-culture parse, so "1,5" and "1.5" both give 1.5.
        /// </summary>
        public static double ToDouble(string src)
        {
            if (src.IsNullOrWhiteSpace())
            {
                return 0;
            }

            try
            {
                return double.Parse(src.Replace(',', '.'), CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                throw new ArgumentException(Messages.Cli.InvalidValue(src), e);
            }
        }
    }
}
