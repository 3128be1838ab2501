using System.Windows.Input;
using Xamarin.Forms;

namespace Argon.Custom
{
    /// <summary>
    /// Row of the supply lists: type icon, supply code and address. The whole row is a button that
    /// runs ButtonCommand, which opens the supply's details.
    /// </summary>
    public class GenericItem : ListItemView
    {
        public static readonly BindableProperty IDProperty = BindableProperty.Create(nameof(ID), typeof(string), typeof(GenericItem));
        public string ID
        {
            get { return (string)GetValue(IDProperty); }
            set { SetValue(IDProperty, value); }
        }

        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(GenericItem));
        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(GenericItem));
        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public static readonly BindableProperty ButtonCommandProperty = BindableProperty.Create(nameof(ButtonCommand), typeof(ICommand), typeof(GenericItem));
        public ICommand ButtonCommand
        {
            get { return (ICommand)GetValue(ButtonCommandProperty); }
            set { SetValue(ButtonCommandProperty, value); }
        }

        /// <summary>
        /// Supply type (Constants.TipoFornitura), used by the LUCE/GAS filters; not shown.
        /// </summary>
        public string Type { get; set; }

        public GenericItem()
        {
            var icon = new Image { HeightRequest = 40, WidthRequest = 40, VerticalOptions = LayoutOptions.Center };
            // The binding's source is this row, so the icon follows this row's Icon, not its
            // BindingContext.
            icon.SetBinding(Image.SourceProperty, new Binding(nameof(Icon), source: this));
            var button = RowButton(nameof(ButtonCommand));

            var grid = new Grid { Padding = 10, ColumnSpacing = 10 };
            // The Auto column fits the 40-wide icon; the star column gives the rest of the width
            // to the code and address.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.Children.Add(icon, 0, 0);
            grid.Children.Add(Stack(RowLabel(nameof(ID), 16, true), RowLabel(nameof(Address), 12)), 1, 0);
            // The button is added last, so it lies above the icon and text and takes a tap
            // anywhere on the row. Spanning both columns makes it cover the full width.
            grid.Children.Add(button, 0, 0);
            Grid.SetColumnSpan(button, 2);
            Content = grid;
        }
    }
}
