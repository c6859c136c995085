namespace Lannono.Base
{
    /// <summary>
    /// Named by using-alias directives only; no member of it is called.
    /// </summary>
    public static class Logger
    {
    }
}
