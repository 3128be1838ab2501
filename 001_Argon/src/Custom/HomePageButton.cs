using System.Windows.Input;
using Xamarin.Forms;

namespace Argon.Custom
{
    /// <summary>
    /// Home tile: an icon over a caption, with a badge in the top right corner. A tap anywhere on
    /// the tile runs BtnCommand.
    /// </summary>
    public class HomePageButton : ContentView
    {
        public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(HomePageButton));
        public string ButtonText
        {
            get { return (string)GetValue(ButtonTextProperty); }
            set { SetValue(ButtonTextProperty, value); }
        }

        public static readonly BindableProperty IconSourceProperty = BindableProperty.Create(nameof(IconSource), typeof(ImageSource), typeof(HomePageButton));
        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        /// <summary>
        /// Opacity of the badge: 0 hides it, 1 shows it.
        /// </summary>
        public static readonly BindableProperty BadgeOpacityProperty = BindableProperty.Create(nameof(BadgeOpacity), typeof(double), typeof(HomePageButton), 0.0);
        public double BadgeOpacity
        {
            get { return (double)GetValue(BadgeOpacityProperty); }
            set { SetValue(BadgeOpacityProperty, value); }
        }

        /// <summary>
        /// Text of the badge.
        /// </summary>
        public static readonly BindableProperty NotificationCountProperty = BindableProperty.Create(nameof(NotificationCount), typeof(string), typeof(HomePageButton));
        public string NotificationCount
        {
            get { return (string)GetValue(NotificationCountProperty); }
            set { SetValue(NotificationCountProperty, value); }
        }

        public static readonly BindableProperty BtnCommandProperty = BindableProperty.Create(nameof(BtnCommand), typeof(ICommand), typeof(HomePageButton));
        public ICommand BtnCommand
        {
            get { return (ICommand)GetValue(BtnCommandProperty); }
            set { SetValue(BtnCommandProperty, value); }
        }

        public HomePageButton()
        {
            // The height is fixed at 60 with AspectFit, so icons of any size scale to the same
            // height without cropping.
            var icon = new Image { HeightRequest = 60, Aspect = Aspect.AspectFit };
            icon.SetBinding(Image.SourceProperty, new Binding(nameof(IconSource), source: this));
            var caption = new Label { HorizontalOptions = LayoutOptions.Center, FontAttributes = FontAttributes.Bold };
            caption.SetBinding(Label.TextProperty, new Binding(nameof(ButtonText), source: this));

            var count = new Label { FontSize = 12, TextColor = Color.White, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
            count.SetBinding(Label.TextProperty, new Binding(nameof(NotificationCount), source: this));
            // At 24 by 24 with corner radius 12, the red box is a circle. End and Start pin it to
            // the tile's top right corner.
            var badge = new Grid
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = 24,
                HeightRequest = 24,
                Children = { new BoxView { Color = Color.Red, CornerRadius = 12 }, count }
            };
            // The badge keeps its place in the layout at any opacity, so showing or hiding it
            // never moves the icon or caption.
            badge.SetBinding(OpacityProperty, new Binding(nameof(BadgeOpacity), source: this));

            // The recognizer sits on the whole view, so taps on the icon, caption or badge all run
            // BtnCommand. The binding picks up a command set later.
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(BtnCommand), source: this));
            GestureRecognizers.Add(tap);

            Padding = 10;
            // A single-cell grid lays the badge over the centered icon and caption. The badge is
            // added second, so it is drawn on top.
            Content = new Grid
            {
                Children =
                {
                    new StackLayout { Children = { icon, caption }, VerticalOptions = LayoutOptions.Center },
                    badge
                }
            };
        }
    }
}
