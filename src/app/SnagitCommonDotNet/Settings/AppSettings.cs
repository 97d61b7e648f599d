/*
 * Application settings; LibraryDirectory stays null until something sets it.
 */
namespace SnagitCommonDotNet.Settings
{
    public class AppSettings
    {
        public string? LibraryDirectory { get; set; }
    }
}
