namespace SyviTec.Model.CommonUtilites.WinRegistry
{
    /// <summary>
    /// Whether a registry call goes through the default (redirected) view or opens the base key
    /// of the local machine.
    /// </summary>
    public enum Wow3264Redirection
    {
        WithRedirection,
        WithoutRedirection
    }
}
