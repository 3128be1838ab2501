// Host stand-in: starts Xamarin.Forms, hands in the device services and loads App, as the Android head does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Argon.Dependency;
using Plugin.FirebasePushNotification;
using Rg.Plugins.Popup.Services;
using SlideOverKit;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Argon.Host
{
    /// <summary>An alert that the app showed through DisplayAlert, as a user saw and answered it.</summary>
    public sealed class Alert
    {
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public string Accept { get; internal set; }
        public string Cancel { get; internal set; }
        public bool Answer { get; internal set; }

        public override string ToString() =>
            "[alert] " + Title + ": " + Message + " [" + string.Join("|", new[] { Accept, Cancel }.Where(b => b != null)) + "]";
    }

    /// <summary>
    /// One start of the app on a headless device. Create it on the thread that pumps it; its main
    /// loop is that thread's SynchronizationContext.
    /// </summary>
    public sealed class HeadlessHost : IDisposable
    {
        readonly CloseApplication closer = new CloseApplication();
        readonly SendEmail mail = new SendEmail();
        readonly List<NavigationPage> watched = new List<NavigationPage>();
        readonly object subscriber = new object();
        Page shown;
        bool clearing;

        public MainLoop Loop { get; } = new MainLoop();
        public App App { get; private set; }
        public string DataDirectory { get; private set; }
        public List<Alert> Alerts { get; } = new List<Alert>();
        /// <summary>How alerts are answered: true is the accept button. The start answers with cancel.</summary>
        public Func<Alert, bool> AnswerAlert { get; set; } = alert => false;
        public bool CloseRequested { get; private set; }
        public IReadOnlyList<(string To, string Subject)> Mails => mail.Sent;
        public event EventHandler Changed;

        /// <summary>
        /// Starts the app. <paramref name="portal"/> replaces scheme and host of the app's URLs;
        /// <paramref name="dataDirectory"/> keeps Properties, Preferences and the cache (a new
        /// temp folder when null).
        /// </summary>
        public static HeadlessHost Start(string portal, string dataDirectory = null)
        {
            var host = new HeadlessHost();
            host.Boot(portal, dataDirectory ?? Path.Combine(Path.GetTempPath(), "argon-" + Guid.NewGuid().ToString("N")));
            return host;
        }

        void Boot(string portal, string dataDirectory)
        {
            DataDirectory = dataDirectory;
            Directory.CreateDirectory(dataDirectory);
            Loop.Adopt();

            Device.PlatformServices = new HeadlessPlatform(Loop);
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(null);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.RegisterSingleton<IDeserializer>(new PropertiesFile(dataDirectory));
            DependencyService.RegisterSingleton<ICloseApplication>(closer);
            DependencyService.RegisterSingleton<IScaleSize>(new ScaleSize());
            DependencyService.RegisterSingleton<ISendEmail>(mail);
            closer.Requested += (s, e) => { CloseRequested = true; Changed?.Invoke(this, EventArgs.Empty); };

            Xamarin.Essentials.Platform.Init(dataDirectory);
            CrossFirebasePushNotification.Reset();
            PopupNavigation.Reset();
            PopupNavigation.Instance.StackChanged += OnChanged;
            SlideMenuView.ShownChanged += OnChanged;
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, OnAlert);

            if (!string.IsNullOrEmpty(portal))
            {
                App.UrlRest = Repoint(App.UrlRest, portal);
                App.UrlRestPDF = Repoint(App.UrlRestPDF, portal);
                App.UrlCustomWebview = Repoint(App.UrlCustomWebview, portal);
            }

            App = new App();
            App.ModalPushing += (s, e) => e.Modal.IsPlatformEnabled = true;
            App.ModalPushed += OnChanged;
            App.ModalPopped += OnChanged;
            App.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) OnMainPageReplaced(); };
            OnChanged(this, EventArgs.Empty);
            App.SendStart();
            Loop.Drain();
        }

        static string Repoint(string url, string portal) =>
            new Uri(new Uri(portal), new Uri(url).PathAndQuery).ToString();

        /// <summary>The page the user sees under any popup: the top modal page, else the main page, down to a navigation page's current page.</summary>
        public Page CurrentPage
        {
            get
            {
                var page = App.MainPage?.Navigation.ModalStack.LastOrDefault() ?? App.MainPage;
                while (page is NavigationPage navigation && navigation.CurrentPage != null)
                    page = navigation.CurrentPage;
                return page;
            }
        }

        /// <summary>The page the user sees: the top popup, else <see cref="CurrentPage"/>.</summary>
        public Page VisiblePage => (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? CurrentPage;

        /// <summary>The slide menu open on the current page, if any.</summary>
        public SlideMenuView OpenMenu => (CurrentPage as MenuContainerPage)?.SlideMenu is SlideMenuView menu && menu.IsShown ? menu : null;

        // A device drops the modal pages when the main page is replaced; Forms keeps them without a platform.
        void OnMainPageReplaced()
        {
            clearing = true;
            while (App.NavigationProxy.ModalStack.Count > 0)
                App.NavigationProxy.PopModalAsync(false);
            clearing = false;
            OnChanged(this, EventArgs.Empty);
        }

        // Sends Appearing and Disappearing as a device does when the page a user sees changes.
        void OnChanged(object sender, EventArgs e)
        {
            if (clearing)
                return;
            foreach (var page in new[] { App.MainPage }.Concat(App.MainPage?.Navigation.ModalStack ?? new List<Page>()))
                if (page is NavigationPage navigation && !watched.Contains(navigation))
                {
                    watched.Add(navigation);
                    navigation.Pushed += OnChanged;
                    navigation.Popped += OnChanged;
                    navigation.PoppedToRoot += OnChanged;
                }
            var current = CurrentPage;
            if (current != shown)
            {
                shown?.SendDisappearing();
                shown = current;
                if (current != null)
                {
                    for (Element page = current; page is Page p; page = page.Parent)
                        p.IsPlatformEnabled = true;
                    current.SendAppearing();
                }
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        void OnAlert(Page page, AlertArguments arguments)
        {
            var alert = new Alert { Title = arguments.Title, Message = arguments.Message, Accept = arguments.Accept, Cancel = arguments.Cancel };
            alert.Answer = AnswerAlert(alert);
            Alerts.Add(alert);
            Changed?.Invoke(this, EventArgs.Empty);
            arguments.SetResult(alert.Answer);
        }

        /// <summary>Presses the device's back button on the page the user sees; true when the page consumed it.</summary>
        public bool PressBack()
        {
            var page = App.MainPage?.Navigation.ModalStack.LastOrDefault() ?? App.MainPage;
            return page.SendBackButtonPressed();
        }

        /// <summary>Pumps the main loop until <paramref name="condition"/> holds or the time runs out.</summary>
        public bool RunUntil(Func<bool> condition, int timeoutMs = 15000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    return false;
                Loop.RunOne(TimeSpan.FromMilliseconds(20));
            }
            Loop.Drain();
            return true;
        }

        /// <summary>Pumps the main loop until nothing has been posted for <paramref name="quietMs"/>.</summary>
        public void Settle(int quietMs = 300)
        {
            while (Loop.RunOne(TimeSpan.FromMilliseconds(quietMs))) { }
        }

        /// <summary>The page's type and the texts of its labels, entries and buttons, as the start prints them.</summary>
        public static string Describe(Element root)
        {
            var text = new StringBuilder("== " + root.GetType().Name + "\n");
            void Walk(Element element)
            {
                if (element is VisualElement visual && !visual.IsVisible)
                    return;
                switch (element)
                {
                    case Label label when !string.IsNullOrEmpty(label.Text): text.Append("  " + label.Text.Replace("\n", " ") + "\n"); break;
                    case Button button when !string.IsNullOrEmpty(button.Text): text.Append("  [" + button.Text + "]\n"); break;
                    case Entry entry: text.Append("  <" + (string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.IsPassword ? "***" : entry.Text) + ">\n"); break;
                    case ListView list:
                        foreach (var cell in list.TemplatedItems.OfType<ViewCell>())
                            Walk(cell.View);
                        break;
                }
                foreach (var child in ((IElementController)element).LogicalChildren)
                    Walk(child);
            }
            Walk(root);
            return text.ToString();
        }

        public void Dispose()
        {
            PopupNavigation.Instance.StackChanged -= OnChanged;
            SlideMenuView.ShownChanged -= OnChanged;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            Application.ClearCurrent();
            SynchronizationContext.SetSynchronizationContext(null);
        }
    }
}
