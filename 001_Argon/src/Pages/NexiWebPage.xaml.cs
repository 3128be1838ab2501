/*
 * Shows the given URL in a web view and attaches a slide-up user panel menu, which the top bar's
 * menu button opens.
 */
using Argon.Custom;
using Argon.SlideUpMenu;
using SlideOverKit;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NexiWebPage : MenuContainerPage
    {
        public NexiWebPage(string url)
        {
            InitializeComponent();
            // This comes after InitializeComponent, which creates the XAML-named WebView and
            // TopBar this constructor uses.
            WebView.Source = url;

            SlideMenu = new UserPanelMenuView();

            TopBar.MenuCommand = new Command(() =>
            {
                ShowMenu();
            });
        }
    }
}
