/*
 * Start screen with the navigation bar hidden, whose two button handlers push either the access
 * page or the registration page onto the navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirstScreenPage : ContentPage
    {
        public FirstScreenPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The back-button title set here is what pages pushed from this one show, so their
            // back button has no text.
            NavigationPage.SetBackButtonTitle(this, "");
        }
        /// <summary>
        /// Event handlers are async void because they are wired to button events.
        /// </summary>
        async void Access_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new AccessPage());
        }
        async void Registration_Clicked(System.Object sender, System.EventArgs e)
        {

            await Navigation.PushAsync(new RegistrationPage());
        }
    }
}
