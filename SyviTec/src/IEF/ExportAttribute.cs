using System;

namespace SyviTec.IEF
{
    /// <summary>
    /// Marks a class that ExportSearcher creates for the given contract type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(Type contractType)
        {
            ContractType = contractType;
        }

        public Type ContractType { get; private set; }
    }
}
