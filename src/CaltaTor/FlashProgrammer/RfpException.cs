/*
 * Exception carrying an ApiErrorCode. Message is rebuilt as the code in eight hex digits, a colon,
 * then the text passed to the constructor.
 */
using System;

namespace CaltaTor.FlashProgrammer
{
    public class RfpException : Exception
    {
        public RfpException(ApiErrorCode errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
            ErrorMessage = message;
        }

        public override string Message => ErrorCodeString + ": " + ErrorMessage;
        public ApiErrorCode ErrorCode { get; }
        public string ErrorCodeString => ((uint)ErrorCode).ToString("X8");
        public string ErrorMessage { get; }
    }
}
