using Xamarin.Forms;

namespace Argon.Custom
{
    /// <summary>
    /// Notification row: icon, title, text and date, with a dot while unread. The page's template
    /// sets nothing on it, so its views bind to the properties of its BindingContext, the data
    /// item of the row.
    /// </summary>
    public class NotificationItem : ContentView
    {
        /// <summary>
        /// A plain property, not bindable, that none of this row's views show.
        /// </summary>
        public string IDNotifica { get; set; }

        public static readonly BindableProperty IconSourceProperty = BindableProperty.Create(nameof(IconSource), typeof(ImageSource), typeof(NotificationItem));
        public ImageSource IconSource
        {
            get { return (ImageSource)GetValue(IconSourceProperty); }
            set { SetValue(IconSourceProperty, value); }
        }

        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(NotificationItem));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(NotificationItem));
        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(string), typeof(NotificationItem));
        public string Date
        {
            get { return (string)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        /// <summary>
        /// Bindable, so a row marked read after a tap updates at once.
        /// </summary>
        public static readonly BindableProperty IsReadProperty = BindableProperty.Create(nameof(IsRead), typeof(bool), typeof(NotificationItem), false);
        public bool IsRead
        {
            get { return (bool)GetValue(IsReadProperty); }
            set { SetValue(IsReadProperty, value); }
        }

        public NotificationItem()
        {
            var icon = new Image { HeightRequest = 30, WidthRequest = 30, VerticalOptions = LayoutOptions.Center };
            // The binding has only a path and no source. It resolves against the BindingContext,
            // so the data item needs a property of this name.
            icon.SetBinding(Image.SourceProperty, nameof(IconSource));
            var title = new Label { FontSize = 14, FontAttributes = FontAttributes.Bold };
            title.SetBinding(Label.TextProperty, nameof(Title));
            var description = new Label { FontSize = 12 };
            description.SetBinding(Label.TextProperty, nameof(Description));
            var date = new Label { FontSize = 11, TextColor = Color.Gray };
            date.SetBinding(Label.TextProperty, nameof(Date));
            var unread = new BoxView { WidthRequest = 10, HeightRequest = 10, CornerRadius = 5, VerticalOptions = LayoutOptions.Center };
            // A dynamic resource, so the dot follows a change of theme.
            unread.SetDynamicResource(BoxView.ColorProperty, "MainColor");
            // The converter negates the value: the dot shows while IsRead is false and hides once
            // it is true.
            unread.SetBinding(IsVisibleProperty, nameof(IsRead), converter: new InverseBoolConverter());

            var grid = new Grid { Padding = 10, ColumnSpacing = 10 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // The Auto column fits the 10-wide dot. The star column between it and the icon holds
            // the text in the remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.Children.Add(icon, 0, 0);
            // The stack has no VerticalOptions, so the text starts at the top of the row while the
            // icon and dot are centered.
            grid.Children.Add(new StackLayout { Spacing = 2, Children = { title, description, date } }, 1, 0);
            grid.Children.Add(unread, 2, 0);
            Content = grid;
        }
    }
}
