/*
 * Exception type that adds nothing to Exception: it passes a message, and optionally an inner
 * exception, to the base class.
 */
using System;

namespace SyviTec.Model.Exceptions
{
    public class CannotCreateArchiveException : Exception
    {
        public CannotCreateArchiveException(string message)
            : base(message)
        {
        }

        public CannotCreateArchiveException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
