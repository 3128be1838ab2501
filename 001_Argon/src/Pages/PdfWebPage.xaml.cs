/*
 * Page that points its PdfPage element at a given path and closes itself by popping the modal
 * navigation stack.
 */
using Argon.Custom;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace Argon.Pages
{
    public partial class PdfWebPage : ContentPage
    {
        public PdfWebPage()
        {
            InitializeComponent();
        }
        public PdfWebPage(string path)
        {
            InitializeComponent();
            // This must follow InitializeComponent, which creates PdfPage from the XAML.
            PdfPage.Uri = path;
        }

        void Go_Back(System.Object sender, System.EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
