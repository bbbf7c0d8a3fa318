using System;

namespace SyviTec.Model.Exceptions
{
    /// <summary>
    /// Raised when packing the collected reports into the zip archive fails; the cause is kept as
    /// the inner exception.
    /// </summary>
    public class CannotCreateArchiveException : Exception
    {
        public CannotCreateArchiveException(string message)
            : base(message)
        { }

        public CannotCreateArchiveException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
