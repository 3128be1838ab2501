using Xamarin.Forms;

namespace Argon.Custom
{
    /// <summary>
    /// The app's navigation root. Its distinct type lets platform renderers style the bar.
    /// </summary>
    public class CustomNavigationPage : NavigationPage
    {
        public CustomNavigationPage(Page root) : base(root)
        {
        }
    }
}
