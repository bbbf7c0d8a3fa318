using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SyviTec.Model.Exceptions
{
    /// <summary>
    /// Gathers several exceptions into one; the list is copied, so later additions to the source
    /// list are not seen.
    /// </summary>
    public class AggregateException : Exception
    {
        public AggregateException(string message, IEnumerable<Exception> exceptions)
            : base(message)
        {
            InnerExceptions = new ReadOnlyCollection<Exception>(exceptions.ToList());
        }

        public ReadOnlyCollection<Exception> InnerExceptions { get; private set; }
    }
}
