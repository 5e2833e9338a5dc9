/*
 * Converts uint and ushort values to and from byte sequences in either byte order, with
 * little-endian as the default. It also converts device error codes, voltages and version numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaTor.FlashProgrammer
{
    public class RfpConvert
    {
        /// <summary>
        /// Example: 0x12345678 gives [78, 56, 34, 12] little-endian and [12, 34, 56, 78]
        /// big-endian.
        /// </summary>
        public static byte[] UIntToByte(uint value, bool bigEndian = false)
        {
            var bytes = new byte[4];
            if (bigEndian)
            {
                bytes[0] = (byte)(value >> 24);
                bytes[1] = (byte)(value >> 16);
                bytes[2] = (byte)(value >> 8);
                bytes[3] = (byte)value;
            }
            else
            {
                bytes[0] = (byte)value;
                bytes[1] = (byte)(value >> 8);
                bytes[2] = (byte)(value >> 16);
                bytes[3] = (byte)(value >> 24);
            }

            return bytes;
        }

        public static byte[] UIntToByte(IEnumerable<uint> values, bool bigEndian = false)
        {
            var bytes = new List<byte>();
            foreach (var value in values)
            {
                bytes.AddRange(UIntToByte(value, bigEndian));
            }

            return bytes.ToArray();
        }

        /// <summary>
        /// Reads the four bytes starting at offset; the caller must ensure that offset + 3 is
        /// inside the array.
        /// </summary>
        public static uint ByteToUInt(byte[] data, bool bigEndian = false, int offset = 0) => bigEndian ?
            ((uint)data[offset] << 24) | ((uint)data[offset + 1] << 16) | ((uint)data[offset + 2] << 8) | data[offset + 3] :
            ((uint)data[offset + 3] << 24) | ((uint)data[offset + 2] << 16) | ((uint)data[offset + 1] << 8) | data[offset];

        /// <summary>
        /// Splits into 4-byte groups and decodes each, so the data length should be a multiple of
        /// 4.
        /// </summary>
        public static uint[] ByteToUIntArray(byte[] data, bool bigEndian = false) => data.Chunk(4)
            .Select(s => ByteToUInt([.. s], bigEndian)).ToArray();

        public static ushort ByteToUShort(byte[] data, bool bigEndian = false, int offset = 0) => bigEndian ?
            (ushort)(data[offset] << 8 | data[offset + 1]) :
            (ushort)(data[offset + 1] << 8 | data[offset]);

        public static bool ByteToBool(byte value) => value != 0;

        /// <summary>
        /// Undefined codes throw NotSupportedException with the code shown as eight hex digits.
        /// </summary>
        public static ApiErrorCode UIntToErrorCodes(uint code)
        {
            if (!Enum.IsDefined(typeof(ApiErrorCode), code))
            {
                throw new NotSupportedException($"Unknown Error Code ({code:X8})");
            }

            return (ApiErrorCode)code;
        }

        /// <summary>
        /// Volts to hundredths, rounded: 3.3 becomes 330.
        /// </summary>
        public static ushort VoltageToUInt16(double voltage) => (ushort)Math.Round(voltage * 100.0);

        public static string UIntToVersionString(uint version) => version.ToString("X8")
            .Insert(1, ".").Insert(4, ".").Insert(7, ".");

        /// <summary>
        /// Enum.TryParse also accepts numeric text such as "99", so the IsDefined check rejects
        /// numbers that are not members.
        /// </summary>
        public static bool TryConvertToEnum<TEnum>(string text, out TEnum result) where TEnum : struct
        {
            if (Enum.TryParse(text, out result) && Enum.IsDefined(typeof(TEnum), result))
            {
                return true;
            }

            return false;
        }
    }
}
