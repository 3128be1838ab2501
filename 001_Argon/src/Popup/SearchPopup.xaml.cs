/*
 * Shows a popup with two text filters, pre-filled with the current values, and returns the user's
 * choice through caller-supplied callbacks. Search passes both texts on, reset calls the reset
 * callback, and back calls neither; each then closes the popup.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPopup : PopupPage
    {
        Action<string, string> SearchAction;
        Action ResetAction;
        public SearchPopup(Action<string, string> searchAction, Action resetAction, string podFilter, string addressFilter)
        {
            InitializeComponent();

            SearchAction = searchAction;
            ResetAction = resetAction;

            // Pre-filling lets reopening the popup show the filters already applied.
            TextPod.Text = podFilter;
            TextIndirizzo.Text = addressFilter;
        }

        private async void ButtonBack_Clicked(object sender, EventArgs e)
        {
            // Pop the page
            await Navigation.PopPopupAsync();
        }

        private async void ButtonReset_Clicked(object sender, EventArgs e)
        {
            ResetAction();
            // Pop the page
            await Navigation.PopPopupAsync();
        }

        private async void ButtonSearch_Clicked(object sender, EventArgs e)
        {
            // Texts go through as entered, so an empty or null field is not filtered out here.
            SearchAction(TextPod.Text, TextIndirizzo.Text);
            // Pop the page
            await Navigation.PopPopupAsync();
        }
    }
}
