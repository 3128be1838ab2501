using System;
using System.Collections.Generic;
using System.Linq;
using Argon.Host;
using Argon.Pages;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Argon.Tests
{
    /// <summary>
    /// A user's hands on the app: the portal stand-in on a free loopback port and the app started
    /// by the host stand-in against it. Create it inside the test method (the host's main loop is
    /// the test thread's context).
    /// </summary>
    public sealed class Driver : IDisposable
    {
        public PortalRun Portal { get; }
        public HeadlessHost Host { get; private set; }

        public Driver(PortalRun portal = null, string dataDirectory = null)
        {
            Portal = portal ?? new PortalRun();
            Host = HeadlessHost.Start(Portal.Url, dataDirectory);
        }

        /// <summary>Stops the app and starts it again on the same data folder and portal.</summary>
        public void Restart()
        {
            var data = Host.DataDirectory;
            Host.Dispose();
            Host = HeadlessHost.Start(Portal.Url, data);
        }

        public Page Page => Host.VisiblePage;

        public T Wait<T>(int timeoutMs = 15000) where T : Page
        {
            Assert.True(Host.RunUntil(() => Page is T, timeoutMs), $"expected {typeof(T).Name}, the user sees {Page?.GetType().Name}");
            return (T)Page;
        }

        public Alert WaitAlert(int count = 1)
        {
            Assert.True(Host.RunUntil(() => Host.Alerts.Count >= count), "no alert came");
            return Host.Alerts[count - 1];
        }

        /// <summary>Every element under <paramref name="root"/> that a user can see, list rows included.</summary>
        public static IEnumerable<Element> All(Element root)
        {
            if (root is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return root;
            var children = root is ListView list
                ? list.TemplatedItems.OfType<ViewCell>().Select(cell => (Element)cell.View)
                : ((IElementController)root).LogicalChildren;
            foreach (var child in children.ToList())
                foreach (var element in All(child))
                    yield return element;
        }

        IEnumerable<Element> Visible()
        {
            var menu = Host.OpenMenu;
            return All(Page).Concat(menu != null ? All(menu) : Enumerable.Empty<Element>());
        }

        public T Named<T>(string name) where T : Element =>
            (Host.OpenMenu?.FindByName<T>(name)) ?? Page.FindByName<T>(name) ?? throw new InvalidOperationException("no " + name + " on " + Page.GetType().Name);

        public void Fill(string name, string text) => Named<Entry>(name).Text = text;

        public IEnumerable<string> Texts() => Visible().OfType<Label>().Select(l => l.Text).Where(t => t != null);

        public static void Click(Button button) => ((IButtonController)button).SendClicked();

        /// <summary>
        /// Taps what shows <paramref name="text"/>: a button with that text, or the button or tap
        /// recognizer that the label with that text sits in.
        /// </summary>
        public void Tap(string text)
        {
            var visible = Visible().ToList();
            var button = visible.OfType<Button>().FirstOrDefault(b => b.Text == text);
            if (button != null)
            {
                Click(button);
                return;
            }
            var label = visible.OfType<Label>().FirstOrDefault(l => l.Text == text) ?? throw new InvalidOperationException("nothing shows " + text + " on " + Page.GetType().Name);
            TapAround(label);
        }

        public void TapAround(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    tap.SendTapped(view);
                    return;
                }
                if (e != element && e is Layout<View> layout && layout.Children.OfType<Button>().FirstOrDefault() is Button cover)
                {
                    Click(cover);
                    return;
                }
            }
            throw new InvalidOperationException("nothing to tap around " + element);
        }

        /// <summary>Taps the button or image button that shows the image <paramref name="file"/>.</summary>
        public void TapImage(string file)
        {
            var element = Visible().First(e => (e is Button b && b.ImageSource is FileImageSource f && f.File == file) || (e is ImageButton i && i.Source is FileImageSource g && g.File == file));
            if (element is Button button)
                Click(button);
            else
                ((IButtonController)element).SendClicked();
        }

        public const string Customer = "C1001", Password = "Sole2024!x";

        /// <summary>From the first screen, signs in on AccessPage with ACCEDI.</summary>
        public void SignIn(string code = Customer, string password = Password)
        {
            Tap("Accedi");
            Wait<AccessPage>();
            Fill("CodCliente", code);
            Fill("Password", password);
            Tap("ACCEDI");
        }

        public void Dispose()
        {
            Host.Dispose();
            Portal.Dispose();
        }
    }
}
