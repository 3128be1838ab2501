using Argon.Services.Storage;
using Plugin.FirebasePushNotification;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon
{
    public partial class App : Application
    {

        public App()
        {
            InitializeComponent();
            // The root LoadingPage keeps the navigation stack non-empty, which the Count - 1
            // lookups in OnSleep and OnResume rely on.
            MainPage = new NavigationPage(new LoadingPage());
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }


        protected override void OnSleep()
        {
            // The last stack entry is the page on top, the one that gets notified.
            var page = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 1];
                // Handle when your app sleeps
                Delegates.Instance.InvokaMetodoApriApriStoria(false, page);
                
           
        }

        protected override void OnResume()
        {
            var page = Application.Current.MainPage.Navigation.NavigationStack[Application.Current.MainPage.Navigation.NavigationStack.Count - 1];
           
                Delegates.Instance.InvokaMetodoApriApriStoria(false, page);

                // Handle when your app resumes
         

        }

        


    }
}
