using System.Windows.Input;
using Xamarin.Forms;

namespace Argon.Custom
{
    /// <summary>
    /// Invoice row: number and due date, amount and status, and a button showing Icon that runs
    /// ButtonCommand (the PDF, or the payment choice).
    /// </summary>
    public class InvoiceItem : ListItemView
    {
        public static readonly BindableProperty NumberProperty = BindableProperty.Create(nameof(Number), typeof(string), typeof(InvoiceItem));
        public string Number
        {
            get { return (string)GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        public static readonly BindableProperty StatusProperty = BindableProperty.Create(nameof(Status), typeof(string), typeof(InvoiceItem));
        public string Status
        {
            get { return (string)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        /// <summary>
        /// The default is black, so a row whose StatusColor is never set shows its status in black.
        /// </summary>
        public static readonly BindableProperty StatusColorProperty = BindableProperty.Create(nameof(StatusColor), typeof(Color), typeof(InvoiceItem), Color.Black);
        public Color StatusColor
        {
            get { return (Color)GetValue(StatusColorProperty); }
            set { SetValue(StatusColorProperty, value); }
        }

        public static readonly BindableProperty AmountProperty = BindableProperty.Create(nameof(Amount), typeof(string), typeof(InvoiceItem));
        public string Amount
        {
            get { return (string)GetValue(AmountProperty); }
            set { SetValue(AmountProperty, value); }
        }

        public static readonly BindableProperty ExpirationProperty = BindableProperty.Create(nameof(Expiration), typeof(string), typeof(InvoiceItem));
        public string Expiration
        {
            get { return (string)GetValue(ExpirationProperty); }
            set { SetValue(ExpirationProperty, value); }
        }

        /// <summary>
        /// Image of the row's button; the PDF icon until set.
        /// </summary>
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(ImageSource), typeof(InvoiceItem), defaultValueCreator: b => ImageSource.FromFile("PDF.png"));
        /// <summary>
        /// defaultValueCreator runs for each instance, so rows do not share one image source.
        /// </summary>
        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public static readonly BindableProperty ButtonCommandProperty = BindableProperty.Create(nameof(ButtonCommand), typeof(ICommand), typeof(InvoiceItem));
        public ICommand ButtonCommand
        {
            get { return (ICommand)GetValue(ButtonCommandProperty); }
            set { SetValue(ButtonCommandProperty, value); }
        }

        public InvoiceItem()
        {
            Label status = RowLabel(nameof(Status), 12, true);
            // The status text color follows this row's StatusColor, so each status can carry its
            // own color.
            status.SetBinding(Label.TextColorProperty, new Binding(nameof(StatusColor), source: this));
            Button button = RowButton(nameof(ButtonCommand));
            // The image is bound rather than set once, so changing Icon later swaps the button's
            // picture.
            button.SetBinding(Button.ImageSourceProperty, new Binding(nameof(Icon), source: this));

            var grid = new Grid { Padding = 10, ColumnSpacing = 10 };
            // Two equal star columns split the width left of the button; the Auto column sizes to
            // the button.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            // The number and due date go in the first column, the amount and status in the second.
            grid.Children.Add(Stack(RowLabel(nameof(Number), 14, true), RowLabel(nameof(Expiration), 12)), 0, 0);
            grid.Children.Add(Stack(RowLabel(nameof(Amount), 14, true), status), 1, 0);
            grid.Children.Add(button, 2, 0);
            Content = grid;
        }
    }
}
