using System;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace CaltaTor.FlashProgrammer.Api
{
    public class ApiBase
    {
        #region Common Variables

        /// <summary>
        /// Status of the exceptions of fatal error.
        /// TRUE indicates that exceptions are not be thrown.
        /// </summary>
        private bool m_SuppressFatalException = false;

        /// <summary>
        /// Status of the exceptions of RFP error.
        /// TRUE indicates that exceptions are not be thrown.
        /// </summary>
        private bool m_SuppressRfpException = false;

        /// <summary>
        /// Only code in this assembly can create an instance; Feature keeps a shared one.
        /// </summary>
        internal ApiBase() { }

        private LangType _LanguageType = LangType.English;

        public LangType LanguageType { get => this._LanguageType; }

        public bool SuppressFatalException { get => m_SuppressFatalException; }

        public bool SuppressRfpException { get => m_SuppressRfpException; }

        internal FlashProgrammerLibrary Api = new FlashProgrammerLibrary();

        #endregion

        /// <summary>
        /// Is the content of the error code regarded as success or not.
        /// </summary>
        /// <param name="code">This is the error code to check.</param>
        internal bool IsSuccess(ApiErrorCode code)
        {
            return (code == ApiErrorCode.Success);
        }

        /// <summary>
        /// Returns the latest error value.
        /// </summary>
        /// <returns>The latest error value.</returns>
        public ApiErrorCode GetLastError()
        {
            return this.Api.RFP_GetLastError();
        }

        /// <summary>
        /// Acquires the latest error message.
        /// </summary>
        /// <param name="language">The language of the error message.</param>
        /// <returns>The latest error message represented by the character string.</returns>
        public string GetLastErrorString(LangType language = LangType.English)
        {
            // Messages longer than the buffer capacity passed to the library may be cut short.
            var message = new StringBuilder(2048);
            this.Api.RFP_GetLastErrorString(language, message, message.Capacity);
            return message.ToString();
        }

        private readonly ApiErrorCode[] _invalidArgCodes = new ApiErrorCode[]
        {
            ApiErrorCode.Fatal,
            ApiErrorCode.InvalidArg,
            ApiErrorCode.InvalidHandle,
            ApiErrorCode.RequireEndian,
            ApiErrorCode.InvalidSize,
            ApiErrorCode.IllegalCall,
            ApiErrorCode.RequireParameter,
            ApiErrorCode.HexRomMode,
            ApiErrorCode.UnsupportedArea
        };

        private readonly ApiErrorCode[] _unsupportedCodes = new ApiErrorCode[]
        {
            ApiErrorCode.UnsupportedFunction
        };

        /// <summary>
        /// If the return code isn't Success, the exception occurs.
        /// </summary>
        /// <param name="code">This is the error code to check.</param>
        protected void ApiCallAlwaysSuccess(ApiErrorCode code, [CallerMemberName] string callerName = "")
        {
            // Unlike ApiCallResult, this ignores the suppress flags and throws ArgumentException
            // for every failing code.
            if (IsSuccess(code))
                return;

            var message = GetLastErrorString(LanguageType);

            if (GlobalSettings.ApiErrorVerbose)
            {
                message += $" ({callerName})";
            }

            // The code is shown as eight hex digits before the library's message, for example
            // "0000000A: ...".
            throw new ArgumentException($"{(uint)code:X8}: {message}");
        }

        /// <summary>
        /// Throws an exception matching the error code when it isn't Success,
        /// unless the corresponding exceptions are suppressed.
        /// </summary>
        /// <param name="code">This is the error code to check.</param>
        protected bool ApiCallResult(ApiErrorCode code, [CallerMemberName] string callerName = "")
        {
            if (IsSuccess(code))
                return true;

            var message = GetLastErrorString(LanguageType);

            if (GlobalSettings.ApiErrorVerbose)
            {
                message += $" ({callerName})";
            }

            var errorString = $"{(uint)code:X8}: {message}";

            // Argument, handle and similar usage codes become ArgumentException, and
            // UnsupportedFunction becomes NotSupportedException; both checks use the
            // fatal-suppression flag.
            if (!this.m_SuppressFatalException && code.IsAny(_invalidArgCodes))
            {
                throw new ArgumentException(errorString);
            }

            if (!this.m_SuppressFatalException && code.IsAny(_unsupportedCodes))
            {
                throw new NotSupportedException(errorString);
            }

            // Any other failure becomes RfpException; the message keeps the caller name if
            // verbose, but not the hex prefix.
            if (!this.m_SuppressRfpException)
            {
                throw new RfpException(code, message);
            }

            // False is returned only when the matching exceptions are suppressed.
            return false;
        }
    }
}
