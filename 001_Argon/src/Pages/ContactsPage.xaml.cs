/*
 * Contacts page that opens a slide-up user panel menu, either from the top bar's command or from a
 * menu button. The send handler awaits an email service obtained through DependencyService and
 * reports the outcome in a label.
 */
using System;
using Argon.Dependency;
using SlideOverKit;
using Xamarin.Forms;

namespace Argon.Pages
{
    public partial class ContactsPage : MenuContainerPage
    {

        public ContactsPage() : base()
        {
            InitializeComponent();

            SlideMenu = new Argon.SlideUpMenu.UserPanelMenuView();

            TopBar.MenuCommand = new Command(() => ShowMenu());
        }

        async void Send_Clicked(object sender, EventArgs e)
        {
            EmailResult emailResult = await DependencyService.Get<ISendEmail>().SendEmailAsync("contact@mail.example", "Test subject");

            // On other platforms the result label is left unchanged.
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Any result other than Sent shows the error message.
                if (emailResult == EmailResult.Sent)
                    Label_Esito.Text = "Mail inviata correttamente!";
                else
                    Label_Esito.Text = "Si è verificato un errore nell'invio email, si prega di riprovare.";
            }
        }

        void Menu_Clicked(object sender, EventArgs e)
        {
            ShowMenu();
        }
    }
}
