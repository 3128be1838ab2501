// Stand-ins for the Plugin.Multilingual, Acr.UserDialogs and ModernHttpClient libraries, which are not available here: only the members the app uses.
using System.Globalization;

namespace Plugin.Multilingual
{
    public interface IMultilingual
    {
        CultureInfo CurrentCultureInfo { get; set; }
    }

    public static class CrossMultilingual
    {
        public static IMultilingual Current { get; } = new Multilingual();

        class Multilingual : IMultilingual
        {
            CultureInfo culture;

            // Until set, it follows the current UI culture.
            public CultureInfo CurrentCultureInfo { get => culture ?? CultureInfo.CurrentUICulture; set => culture = value; }
        }
    }
}

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        bool IsLoading { get; }
        void ShowLoading(string title = null);
        void HideLoading();
    }

    /// <summary>Keeps the loading indicator's state; showing twice or hiding when hidden is harmless.</summary>
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new Dialogs();

        class Dialogs : IUserDialogs
        {
            volatile bool loading;
            public bool IsLoading => loading;
            public void ShowLoading(string title = null) => loading = true;
            public void HideLoading() => loading = false;
        }
    }
}

namespace ModernHttpClient
{
    /// <summary>The platform-native handler is stood in for by the managed one.</summary>
    public class NativeMessageHandler : System.Net.Http.HttpClientHandler
    {
    }
}
