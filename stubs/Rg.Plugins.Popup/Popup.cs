// Stand-in for the Rg.Plugins.Popup library, which is not available here: only the members the app uses, plus StackChanged and Reset for the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Enums { public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom } }

namespace Rg.Plugins.Popup.Interfaces.Animations { public interface IPopupAnimation { } }

namespace Rg.Plugins.Popup.Animations
{
    // Describes the slide in and out; nothing animates without a renderer.
    public class MoveAnimation : Interfaces.Animations.IPopupAnimation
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
        /// <summary>
        /// Plain properties here, where the library's PopupPage backs these with bindable
        /// properties.
        /// </summary>
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
        public bool HasSystemPadding { get; set; } = true;
        /// <summary>
        /// MoveAnimation by default here; the library's PopupPage defaults to a ScaleAnimation.
        /// </summary>
        public Interfaces.Animations.IPopupAnimation Animation { get; set; } = new Animations.MoveAnimation();
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        event EventHandler StackChanged; // raised after each push or pop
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
        public static Contracts.IPopupNavigation Instance => instance;
        // Empties the stack (without Disappearing) and drops the StackChanged handlers, for the host's new start.
        public static void Reset() => instance.Reset();
    }

    // Popups stacked over the app's top page; the work always runs on the main thread.
    class PopupNavigationImpl : Contracts.IPopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();
        public event EventHandler StackChanged;
        public IReadOnlyList<PopupPage> PopupStack { get { lock (stack) return stack.ToArray(); } }

        internal void Reset() { lock (stack) stack.Clear(); StackChanged = null; }

        /// <summary>
        /// The animate argument is ignored here, and so is the page's Animation; the library plays
        /// that animation when animate is true.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true) => OnMainThread(() =>
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            if (PopupStack.Contains(page)) throw new InvalidOperationException("The page is already in the PopupStack.");
            var main = Application.Current?.MainPage;
            page.Parent = Application.Current;
            page.IsPlatformEnabled = true;
            // The popup navigates on the page it covers.
            var top = main?.Navigation.ModalStack.LastOrDefault() ?? main;
            if (top != null && page.Navigation is Xamarin.Forms.Internals.NavigationProxy proxy) proxy.Inner = top.Navigation;
            lock (stack) stack.Add(page);
            page.SendAppearing();
            StackChanged?.Invoke(this, EventArgs.Empty);
        });

        /// <summary>
        /// An empty stack throws InvalidOperationException here; the library throws
        /// IndexOutOfRangeException.
        /// </summary>
        public Task PopAsync(bool animate = true) => OnMainThread(() => { if (!PopTop()) throw new InvalidOperationException("No page in the PopupStack."); });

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
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            void Run() { try { work(); done.SetResult(true); } catch (Exception e) { done.SetException(e); } }
            if (Device.IsInvokeRequired) Device.BeginInvokeOnMainThread(Run); else Run();
            return done.Task;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PopPopupAsync(this INavigation navigation, bool animate = true) => Services.PopupNavigation.Instance.PopAsync(animate);
    }
}
