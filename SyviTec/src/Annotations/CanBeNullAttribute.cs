using System;


namespace SyviTec.Annotations
{
    /// <summary>
    /// Indicates that the marked parameter, field, or property value, or the method return value, can be null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate, Inherited = true, AllowMultiple = false)]
    public sealed class CanBeNullAttribute : Attribute { }
}
