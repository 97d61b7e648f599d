/*
 * Exposes the shared settings object and, in a separate interface, a Save call.
 */
namespace SnagitCommonDotNet.Settings
{
    public interface IAppSettingsProvider
    {
        AppSettings Settings { get; }
    }

    public interface IAppSettingsProviderInterop
    {
        void Save();
    }
}
