using Xamarin.Forms;

namespace Argon.Custom
{
    /// <summary>
    /// WebView that shows a local file. Uri is bindable so that a platform renderer can observe it.
    /// </summary>
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(CustomWebView));
        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
