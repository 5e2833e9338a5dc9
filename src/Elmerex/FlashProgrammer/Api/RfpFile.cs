using System;
using System.Text;
using Elmerex.FlashProgrammer.Api;
using Elmerex.FlashProgrammer.Common;

namespace Elmerex.FlashProgrammer.Api
{
    /// <summary>
    /// Provides methods that operate on files.
    /// </summary>
    public static class RfpFile
    {
        #region Properties

        /// <summary>
        /// Gets the file type for the specified file.
        /// </summary>
        /// <param name="fileName">
        /// The name of a file to check.
        /// </param>
        /// <returns>
        /// The file type if the file is successfully checked.
        /// </returns>
        /// <exception cref="RfpException">
        /// This method failed to get the file type.
        /// </exception>
        public static FileType GetFileType(string fileName)
        {
            // The native call reports the type as a raw uint, which is cast to FileType only after
            // a Success result.
            uint fileType;
            ApiErrorCode errorCode = Base.Api.RFPHex_CheckFileType(fileName, out fileType);
            if (errorCode != ApiErrorCode.Success)
            {
                // The message is fetched right after the failing call, while the native last-error
                // still refers to this failure.
                throw new RfpException(errorCode, Base.GetLastErrorString(LangType.English));
            }
            // The cast does not check the value, so a code with no FileType member still comes
            // back as a FileType.
            return (FileType) fileType;
        }

        /// <summary>
        /// Determines whether the specified file is a image file.
        /// </summary>
        /// <param name="fileName">
        /// The name of a file to check.
        /// </param>
        /// <returns>
        /// true if the specified file is a image file; false otherwise.
        /// </returns>
        public static bool IsImageFile(string fileName)
        {
            // Any RfpException from the type check counts as "not an image". This covers a missing
            // file as well as an unsupported one. Other exception types still propagate to the
            // caller.
            try
            {
                return EnumExtensions.IsImageFileType(GetFileType(fileName));
            }
            catch (RfpException)
            {
                return false;
            }
        }

        /// <summary>
        /// Represents information of a file.
        /// </summary>
        public struct FileInfo
        {
            /// <summary>Gets the size of a file.</summary>
            public uint Size;
            /// <summary>Gets the CRC-16 checksum of a file.</summary>
            public uint Crc;
        }

        /// <summary>
        /// Gets the file information for the specified file.
        /// </summary>
        /// <param name="fileName">
        /// The name of a file to check.
        /// </param>
        /// <returns>
        /// The file information if checking the file is successfully completed.
        /// </returns>
        /// <exception cref="RfpException">
        /// This method failed to get the file information.
        /// </exception>
        public static FileInfo GetFileInfo(string fileName)
        {
            // size and crc are only meaningful after a Success result. On failure the method
            // throws and they are discarded.
            uint size, crc;
            ApiErrorCode errorCode = Base.Api.RFPHex_GetFileInfo(fileName, out size, out crc);
            if (errorCode != ApiErrorCode.Success)
            {
                throw new RfpException(errorCode, Base.GetLastErrorString(LangType.English));
            }
            return new FileInfo {Size = size, Crc = crc};
        }

        #endregion

        #region Function

        /// <summary>
        /// Encrypts a specified file.
        /// </summary>
        /// <param name="fileName">The name of a file to encrypt.</param>
        /// <param name="outputName">The name of the encrypted file.</param>
        /// <param name="password">The password used for encryption.</param>
        /// <param name="flag">The flag described in flags of encryption and decryption.</param>
        /// <returns>
        /// ApiErrorCode.Success
        /// ApiErrorCode.Cancel
        /// Other ApiErrorCode if a fatal error was reported.
        /// </returns>
        /// <remarks>
        /// Generates an encrypted file as the output file. 
        /// Moreover, if the target file of ‘Flags’ was specified, generate the encrypted file using the name specified this function.
        /// Does not produce another warning message when output file already exists.
        /// </remarks>
        /// <remarks>
        /// RFPHex_Encrypt and RFPHex_Decrypt only accept files in s3 format or elf and mot formats converted to s3.
        /// </remarks>
        public static ApiErrorCode RFPHex_Encrypt(string fileName, string outputName, string password, FileFlags flag)
        {
            // Unlike GetFileType, this does not throw. The caller must check the returned code.
            return Base.Api.RFPHex_Encrypt(fileName, outputName, password, (uint) flag);
        }

        /// <summary>
        /// Decrypts a specified file..
        /// </summary>
        /// <param name="fileName">The name of a file to decrypt.</param>
        /// <param name="outputName">The name of the decrypted file.</param>
        /// <param name="password">The password used for decryption.</param>
        /// <param name="flag">The flag described in flags of encryption and decryption.</param>
        /// <returns>
        /// ApiErrorCode.Success
        /// ApiErrorCode.Cancel
        /// Other ApiErrorCode if a fatal error was reported.
        /// </returns>
        /// <remarks>
        /// Generates an decrypted file as the output file. 
        /// Moreover, if the target file of ‘Flags’ was specified, generate the encrypted file using the name specified this function.
        /// Does not produce another warning message when output file already exists.
        /// </remarks>
        /// <remarks>
        /// RFPHex_Encrypt and RFPHex_Decrypt only accept files in s3 format or elf and mot formats converted to s3.
        /// </remarks>
        public static ApiErrorCode RFPHex_Decrypt(string fileName, string outputName, string password, FileFlags flag)
        {
            return Base.Api.RFPHex_Decrypt(fileName, outputName, password, (uint) flag);
        }

        /// <summary>
        /// Reads a string from the specified section in an initialization file.
        /// </summary>
        /// <param name="fileName">The name of an initialization file.</param>
        /// <param name="sectionName">The name of the section containing the key name.</param>
        /// <param name="keyName">The name of the key whose associated string is to be retrieved.</param>
        /// <param name="keyData">The name of a buffer to store a string read from an initialization file.</param>
        /// <returns>
        /// ApiErrorCode.Success
        /// Other ApiErrorCode if a fatal error was reported.
        /// </returns>
        public static ApiErrorCode ReadProfileString(string fileName, string sectionName, string keyName, out string keyData)
        {
            // A fixed 32768-character buffer is used, and the whole capacity is passed as the size
            // limit, so a longer value is cut to what the native side fits.
            var sb = new StringBuilder(32768);
            ApiErrorCode errorCode = Base.Api.RFP_ReadProfileString(fileName, sectionName, keyName, sb, (uint) sb.Capacity);
            // keyData is assigned even when the call fails, so it is never left unset. On failure
            // it holds whatever the buffer contains, which may be empty.
            keyData = sb.ToString();
            return errorCode;
        }

        #endregion

        /// <summary>
        /// One shared ApiBase serves every static method in this class, so all of them use the same
        /// native wrapper and the same last-error state.
        /// </summary>
        internal static ApiBase Base = new ApiBase();
    }
}
