using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Elmerex.FlashProgrammer
{
    /// <summary>
    /// Conversions between native buffers and managed values. Little endian is the default
    /// everywhere.
    /// </summary>
    public class RfpConvert
    {
        #region RFP Format <-> Byte[] convert

        /// <summary>
        /// Converts uint to byte array according to byte order.
        /// </summary>
        /// <param name="isBigEndian">Byte Order</param>
        /// <returns>Converted value</returns>
        public static byte[] UIntToByte(uint value, bool isBigEndian = false)
        {
            byte[] rt = new byte[4];
            if (isBigEndian)//big endian
            {
                rt[0] = (byte)(value >> 24);
                rt[1] = (byte)(value >> 16);
                rt[2] = (byte)(value >> 8);
                rt[3] = (byte)(value);
            }
            else//little endian
            {
                rt[0] = (byte)value;
                rt[1] = (byte)(value >> 8);
                rt[2] = (byte)(value >> 16);
                rt[3] = (byte)(value >> 24);
            }
            return rt;
        }

        /// <summary>
        /// Each value adds 4 bytes in the chosen order, so the output length is 4 times the count.
        /// </summary>
        public static byte[] UIntToByte(IEnumerable<uint> arrayUint, bool isBigEndian = false)
        {
            List<byte> results = new List<byte>();
            foreach (var value in arrayUint)
            {
                results.AddRange(UIntToByte(value, isBigEndian));
            }
            return results.ToArray();
        }

        /// <summary>
        /// Converts 4Byte length to uint value according to the byte order.
        /// </summary>
        /// <param name="value">The data to convert.</param>
        /// <param name="isBigEndian">Byte Order</param>
        /// <param name="pos">Start position</param>
        /// <returns>Converted value</returns>
        public static uint ByteToUInt(byte[] value, bool isBigEndian = false, int pos = 0)
        {
            if (isBigEndian)//big endian
            {
                return (uint)((value[pos + 0] << 24) | (value[pos + 1] << 16) | (value[pos + 2] << 8) | value[pos + 3]);
            }
            else//little endian
            {
                return (uint)((value[pos + 3] << 24) | (value[pos + 2] << 16) | (value[pos + 1] << 8) | value[pos]);
            }
        }

        /// <summary>
        /// Expects a length that is a multiple of 4. A shorter final chunk makes ByteToUInt read
        /// past its end.
        /// </summary>
        public static uint[] ByteToUIntArray(byte[] byteArray, bool isBigEndian = false)
        {
            return byteArray.Chunk(4).Select(s => ByteToUInt(s.ToArray(), isBigEndian)).ToArray();
        }

        /// <summary>
        /// Reads the 2 bytes at pos and pos + 1.
        /// </summary>
        public static ushort ByteToUShort(byte[] value, bool isBigEndian = false, int pos = 0)
        {
            if (isBigEndian)//big endian
            {
                return (ushort)((value[pos + 0] << 8) | value[pos + 1]);
            }
            else//little endian
            {
                return (ushort)((value[pos + 1] << 8) | value[pos]);
            }
        }

        /// <summary>
        /// Return false if value is 0, Return true if non-zero.
        /// </summary>
        public static bool ByteToBool(byte value)
        {
            return value == 0 ? false : true;
        }
        #endregion

        /// <summary>
        /// Converts a HEX format string to a Byte array.
        /// </summary>
        /// <param name="value">The string to convert.</param>
        public static byte[] StringToBinary(string value)
        {
            if (value.Length % 2 == 1)
            {
                throw new FormatException($"Invalid value: {value}");
            }

            try
            {
                var rt = new byte[value.Length / 2];
                for (int i = 0; i < value.Length / 2; i++)
                {
                    rt[i] = Convert.ToByte(value.Substring(2 * i, 2), 16);
                }
                return rt;
            }
            catch
            {
                throw new FormatException($"Invalid value: {value}");
            }
        }

        /// <summary>
        /// Converts Byte array to HEX format string.
        /// </summary>
        /// <param name="value">The byte array to convert.</param>
        public static string BinaryToString(byte[] value)
        {
            var result = new StringBuilder(value.Length * 2);
            foreach (var v in value)
            {
                result.Append(v.ToString("X2"));
            }
            return result.ToString();
        }

        #region Structure conversion
        /// <summary>
        /// Only defined codes are accepted, so an unknown native code raises an error instead of
        /// being cast silently.
        /// </summary>
        public static ApiErrorCode UIntToErrorCodes(uint value)
        {
            if (!Enum.IsDefined(typeof(ApiErrorCode), value))
            {
                throw new NotSupportedException($"Unknown Error Code ({value:X8})");
            }
            return (ApiErrorCode)value;
        }
        #endregion

        /// <summary>
        /// Convert a double float value to the following format.
        ///  Example: 4.70 -> 470.
        /// The unit of the double value is "V". 
        /// The unit of the ushort value is "10mV".
        /// </summary>
        public static ushort VoltageToUInt16(double voltage)
        {
            return (ushort)(Math.Round(voltage * 100));
        }

        /// <summary>
        /// Converts uint format version information to a string.
        /// example: 0x000DB001 => 0.00.DB.001
        /// </summary>
        /// <param name="version">Version</param>
        /// <returns>A converted value</returns>
        public static string UIntToVersionString(uint version)
        {
            return version.ToString("X8").Insert(1, ".").Insert(4, ".").Insert(7, ".");
        }

        /// <summary>
        /// The IsDefined check rejects numeric strings such as "99", which TryParse would accept
        /// even with no matching member.
        /// </summary>
        public static bool TryConvertToEnum<TEnum>(string value, out TEnum result) where TEnum : struct
        {
            if (Enum.TryParse(value, out result) && Enum.IsDefined(typeof(TEnum), result))
            {
                return true;
            }
            return false;
        }
    }
}
