// Stand-in for the SlideOverKit library, which is not available here: only the members the app uses, plus IsShown and ShownChanged for the host.
using System;
using Xamarin.Forms;

namespace SlideOverKit
{
    public enum MenuOrientation { TopToBottom, BottomToTop, LeftToRight, RightToLeft }

    /// <summary>A page that owns a slide-over menu; showing it only flips the menu's IsShown (no renderer slides it in).</summary>
    public class MenuContainerPage : ContentPage
    {
        SlideMenuView slideMenu;

        public SlideMenuView SlideMenu
        {
            get => slideMenu;
            set
            {
                if (slideMenu == value) return;
                if (slideMenu != null && slideMenu.Parent == this) slideMenu.Parent = null;
                slideMenu = value;
                // The menu takes the page's navigation, resources and binding context.
                if (value != null) value.Parent = this;
            }
        }

        public void ShowMenu() { if (slideMenu != null) slideMenu.IsShown = true; }

        public void HideMenu() { if (slideMenu != null) slideMenu.IsShown = false; }
    }

    public class SlideMenuView : ContentView
    {
        bool isShown;

        /// <summary>Raised with the menu view as sender whenever a menu's IsShown changes.</summary>
        public static event EventHandler ShownChanged;

        public bool IsFullScreen { get; set; }
        public MenuOrientation MenuOrientations { get; set; } = MenuOrientation.BottomToTop;
        public Color BackgroundViewColor { get; set; } = Color.Default;

        public bool IsShown
        {
            get => isShown;
            internal set
            {
                if (isShown == value) return;
                isShown = value;
                ShownChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void HideWithoutAnimations() => IsShown = false;
    }
}
