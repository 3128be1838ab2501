/*
 * Checks the app at launch and how the back button behaves on AccessPage and on MainPage, each
 * case on its own Driver.
 */
using System.Linq;
using Argon.Custom;
using Argon.Pages;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xunit;

namespace Argon.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_ShowsFirstScreenInNavigationPage_WithTranslatedLabel_AndGeneralTopic()
        {
            using var app = new Driver();

            Assert.IsType<CustomNavigationPage>(app.Host.App.MainPage);
            Assert.IsType<FirstScreenPage>(app.Page);
            Assert.Contains("Accedi", app.Texts());
            Assert.Contains("general", CrossFirebasePushNotification.Current.SubscribedTopics);
        }

        [Fact]
        public void BackButton_ClosesAppOnAccessPage_ButNotOnMainPage()
        {
            using var app = new Driver();
            app.Tap("Accedi");
            app.Wait<AccessPage>();

            // On AccessPage, back is handled by asking the host to close the app, and the page
            // stays; on MainPage it is handled with no close request. The second Driver runs
            // beside the first with its own portal and host.
            Assert.True(app.Host.PressBack());
            Assert.True(app.Host.CloseRequested);
            Assert.IsType<AccessPage>(app.Page);

            using var other = new Driver();
            other.SignIn();
            other.Wait<MainPage>();
            Assert.True(other.Host.PressBack());
            Assert.False(other.Host.CloseRequested);
            Assert.IsType<MainPage>(other.Page);
        }
    }
}
