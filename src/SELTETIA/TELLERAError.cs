using System;

namespace SELTETIA
{
    /// <summary>
    /// The program's own error: a ResultCode with an optional message and dialog title. It is not
    /// a SystemException, so code that traps system faults lets it pass.
    /// </summary>
    public class TELLERAError : Exception
    {
        public ResultCode ErrorCode { get; }
        public string Title { get; }
        public new string Message { get; set; }

        string _StackTrace;
        public new string StackTrace
        {
            get { return _StackTrace ?? base.StackTrace; }
            set { _StackTrace = value; }
        }

        public TELLERAError(ResultCode errorCode)
        {
            ErrorCode = errorCode;
        }

        public TELLERAError(ResultCode errorCode, string message, string title = "") : base(message)
        {
            ErrorCode = errorCode;
            Message = message;
            Title = title;
        }

        public static implicit operator TELLERAError(ResultCode errorCode)
        {
            return new TELLERAError(errorCode);
        }
    }
}
