/*
 * Carries an API error code beside its message. Message puts the code first as eight hex digits,
 * so code 0x1F with text "x" gives "0000001F: x".
 */
using System;

namespace Elmerex.FlashProgrammer
{
    public class RfpException : Exception
    {
        public ApiErrorCode ErrorCode { get; }
        private string _message;
        public RfpException(ApiErrorCode errorCodes, string message)
            : base(message)
        {
            ErrorCode = errorCodes;
            _message = message;
        }

        public override string Message => $"{(uint)ErrorCode:X8}: {_message}";
    }
}
