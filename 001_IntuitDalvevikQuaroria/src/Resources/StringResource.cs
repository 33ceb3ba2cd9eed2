namespace Intuit.Dalvevik.Quaroria.Resources
{
    /// <summary>
    /// Text constants the application's views show.
    /// </summary>
    public static class StringResource
    {
        public const string HOMEBASE1099FIELFDUESDATE = "Due by March 31, 2016";
    }
}
