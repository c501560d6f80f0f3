/*
 * Exception that signals a user-cancelled process. The parameterless form uses DEFAULT_MESSAGE,
 * and the serialization constructor lets instances be rebuilt from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Utilities
{
    [Serializable]
    public class CancelException : ApplicationException
    {
        public const string DEFAULT_MESSAGE = "Process was cancelled by user";
        public CancelException()
            : base(DEFAULT_MESSAGE)
        {
        }
        public CancelException(string message)
            : base(message)
        {
        }
        public CancelException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
