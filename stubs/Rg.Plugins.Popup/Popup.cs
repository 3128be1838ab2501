// Stand-in for the Rg.Plugins.Popup library, which is not available here: only the members the app uses, plus StackChanged and Reset for the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }
}

namespace Rg.Plugins.Popup.Interfaces.Animations
{
    public interface IPopupAnimation { }
}

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>Describes the slide in and out; nothing animates without a renderer.</summary>
    public class MoveAnimation : IPopupAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; } = MoveAnimationOptions.Bottom;
        public MoveAnimationOptions PositionOut { get; set; } = MoveAnimationOptions.Bottom;
        public uint DurationIn { get; set; } = 300;
        public uint DurationOut { get; set; } = 300;
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
        public bool HasSystemPadding { get; set; } = true;
        public IPopupAnimation Animation { get; set; } = new Animations.MoveAnimation();
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        /// <summary>Raised after each push or pop.</summary>
        event EventHandler StackChanged;
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        static readonly PopupNavigationImpl instance = new PopupNavigationImpl();

        public static IPopupNavigation Instance => instance;

        /// <summary>Empties the stack (without Disappearing) and drops the StackChanged handlers, for the host's new start.</summary>
        public static void Reset() => instance.Reset();
    }

    /// <summary>Popups stacked over the app's top page; all work runs on the main thread.</summary>
    class PopupNavigationImpl : IPopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();

        public event EventHandler StackChanged;

        public IReadOnlyList<PopupPage> PopupStack { get { lock (stack) return stack.ToArray(); } }

        internal void Reset()
        {
            lock (stack) stack.Clear();
            StackChanged = null;
        }

        public Task PushAsync(PopupPage page, bool animate = true) => OnMainThread(() =>
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            lock (stack) if (stack.Contains(page)) throw new InvalidOperationException("The page is already in the PopupStack.");
            var main = Application.Current?.MainPage;
            page.Parent = Application.Current;
            page.IsPlatformEnabled = true;
            // The popup pushes onto the navigation of the page it covers.
            var top = main?.Navigation.ModalStack.LastOrDefault() ?? main;
            if (top != null && page.Navigation is NavigationProxy proxy) proxy.Inner = top.Navigation;
            lock (stack) stack.Add(page);
            page.SendAppearing();
            StackChanged?.Invoke(this, EventArgs.Empty);
        });

        public Task PopAsync(bool animate = true) => OnMainThread(() =>
        {
            if (!PopTop()) throw new InvalidOperationException("No page in the PopupStack.");
        });

        public Task PopAllAsync(bool animate = true) => OnMainThread(() => { while (PopTop()) { } });

        bool PopTop()
        {
            PopupPage page;
            lock (stack)
            {
                if (stack.Count == 0) return false;
                page = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
            }
            page.SendDisappearing();
            StackChanged?.Invoke(this, EventArgs.Empty);
            return true;
        }

        static Task OnMainThread(Action work)
        {
            if (!Device.IsInvokeRequired)
            {
                try { work(); return Task.CompletedTask; }
                catch (Exception e) { return Task.FromException(e); }
            }
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Device.BeginInvokeOnMainThread(() =>
            {
                try { work(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PopPopupAsync(this INavigation navigation, bool animate = true) => PopupNavigation.Instance.PopAsync(animate);
    }
}
