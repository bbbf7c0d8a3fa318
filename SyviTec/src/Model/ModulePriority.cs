namespace SyviTec.Model
{
    /// <summary>
    /// Modules run in ascending order of this value, so Low modules run after Medium ones.
    /// </summary>
    public enum ModulePriority
    {
        Medium,
        Low
    }
}
