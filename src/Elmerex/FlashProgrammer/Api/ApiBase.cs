/*
 * Wraps a FlashProgrammerLibrary instance and turns its ApiErrorCode results into exceptions or a
 * boolean. Derived classes pass each library return code to ApiCallAlwaysSuccess, which throws
 * ArgumentException on any failure, or to ApiCallResult, which picks the exception type from two
 * code lists and two suppression flags. ApiCallResult returns false only when the flags switch off
 * every exception that applies. Both read the library's English last-error text while building the
 * message, so they depend on that error state still belonging to the failing call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using Elmerex.FlashProgrammer;

namespace Elmerex.FlashProgrammer.Api
{
    public class ApiBase
    {
        internal FlashProgrammerLibrary Api = new FlashProgrammerLibrary();

        #region invalid args

        /// <summary>
        /// Failure codes that ApiCallResult raises as ArgumentException unless
        /// SuppressFatalException is set.
        /// </summary>
        private readonly ApiErrorCode[] _invalidArgCodes =
        {
            ApiErrorCode.Fatal,
            ApiErrorCode.InvalidArg,
            ApiErrorCode.InvalidHandle,
            ApiErrorCode.RequireEndian,
            ApiErrorCode.InvalidSize,
            ApiErrorCode.IllegalCall,
            ApiErrorCode.RequireParameter,
            ApiErrorCode.HexRomMode,
            ApiErrorCode.UnsupportedArea,
        };

        #endregion

        #region unsupported args

        /// <summary>
        /// Failure codes that ApiCallResult raises as NotSupportedException, under the same
        /// SuppressFatalException flag.
        /// </summary>
        private readonly ApiErrorCode[] _unsupportedCodes =
        {
            ApiErrorCode.UnsupportedFunction
        };

        #endregion

        #region constructor

        internal ApiBase()
        {
        }

        #endregion

        #region properties
        /// <summary>
        /// When true, codes in either list skip their dedicated exceptions and fall through to the
        /// RfpException check.
        /// </summary>
        public bool SuppressFatalException { get; set; }
        /// <summary>
        /// When true, failures that reach the last check return false instead of throwing; with
        /// both flags set, every failure returns false.
        /// </summary>
        public bool SuppressRfpException { get; set; }
        #endregion

        #region internal methods

        internal bool IsSuccess(ApiErrorCode result)
        {
            return result == ApiErrorCode.Success;
        }

        #endregion

        #region public methods

        public ApiErrorCode GetLastError()
        {
            return Api.RFP_GetLastError();
        }

        public String GetLastErrorString(LangType type = LangType.English)
        {
            // The builder's capacity is passed as the buffer size, so the library is told it may
            // write up to 2048 characters.
            var sb = new StringBuilder(2048);
            Api.RFP_GetLastErrorString(type, sb, sb.Capacity);
            return sb.ToString();
        }

        #endregion

        protected void ApiCallAlwaysSuccess(ApiErrorCode errorCode, [CallerMemberName] string callerName = "")
        {
            if (IsSuccess(errorCode))
            {
                return;
            }

            var message = GetLastErrorString(LangType.English);
            if (GlobalSettings.ApiErrorVerbose)
            {
                // The compiler fills callerName with the calling member's name through
                // CallerMemberName.
                message += " (" + callerName + ")";
            }

            // The code is shown as eight hex digits, so a code of 5 gives "00000005: " followed by
            // the message.
            throw new ArgumentException(string.Format("{0:X8}: {1}", (uint) errorCode, message));
        }

        protected bool ApiCallResult(ApiErrorCode errorCode, [CallerMemberName] string callerName = "")
        {
            if (IsSuccess(errorCode))
            {
                return true;
            }

            var message = GetLastErrorString(LangType.English);
            if (GlobalSettings.ApiErrorVerbose)
            {
                message += " (" + callerName + ")";
            }

            var msg = string.Format("{0:X8}: {1}", (uint) errorCode, message);
            // Checked before the unsupported list and the RfpException fallback, so a code in this
            // list gets ArgumentException.
            if (!SuppressFatalException && Extensions.IsAny(errorCode, _invalidArgCodes))
            {
                throw new ArgumentException(msg);
            }

            if (!SuppressFatalException && Extensions.IsAny(errorCode, _unsupportedCodes))
            {
                throw new NotSupportedException(msg);
            }

            if (!SuppressRfpException)
            {
                // Unlike the other exceptions, this one receives the code and text separately,
                // without the hex prefix.
                throw new RfpException(errorCode, message);
            }

            return false;
        }
    }
}
