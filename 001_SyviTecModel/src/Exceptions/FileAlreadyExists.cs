using System;

namespace SyviTec.Model.Exceptions
{
    /// <summary>
    /// An exception carrying only a message and an optional inner exception.
    /// </summary>
    public class FileAlreadyExists : Exception
    {
        public FileAlreadyExists(string message)
            : base(message)
        { }

        public FileAlreadyExists(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
