/*
 * Exception type that holds only a message, or a message and its inner exception.
 */
using System;

namespace SyviTec.Model.Exceptions
{
    public class FileAlreadyExists : Exception
    {
        public FileAlreadyExists(string message)
            : base(message)
        {
        }

        public FileAlreadyExists(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
