using System;
using System.Collections.Generic;
using System.Linq;

namespace SyviTec.IEF
{
    /// <summary>
    /// Finds the classes of T's assembly that are exported as T.
    /// </summary>
    public class ExportSearcher<T> where T : class
    {
        /// <summary>
        /// Creates one instance of each non-abstract class marked [Export(typeof(T))]. The result
        /// is a list, so every enumeration sees the same instances.
        /// </summary>
        public IEnumerable<T> Search()
        {
            return typeof(T).Assembly.GetTypes()
                .Where(type => !type.IsAbstract &&
                               type.GetCustomAttributes(typeof(ExportAttribute), false)
                                   .Cast<ExportAttribute>()
                                   .Any(export => export.ContractType == typeof(T)))
                .Select(type => (T)Activator.CreateInstance(type))
                .ToList();
        }
    }
}
