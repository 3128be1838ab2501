using System.Windows.Input;
using Xamarin.Forms;

namespace Argon.Custom
{
    /// <summary>
    /// Meter-reading row: meter number, date and status. Its button runs ButtonCommand and shows
    /// only once a command is set; the page opens rows through the list's ItemTapped.
    /// </summary>
    public class SelfReadingItem : ListItemView
    {
        public static readonly BindableProperty NumberProperty = BindableProperty.Create(nameof(Number), typeof(string), typeof(SelfReadingItem));
        public string Number
        {
            get { return (string)GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(string), typeof(SelfReadingItem));
        public string Date
        {
            get { return (string)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }

        public static readonly BindableProperty StatusProperty = BindableProperty.Create(nameof(Status), typeof(string), typeof(SelfReadingItem));
        public string Status
        {
            get { return (string)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        /// <summary>
        /// The handler runs only when the value changes. The button starts hidden, appears once a
        /// non-null command is set, and hides again if the command goes back to null.
        /// </summary>
        public static readonly BindableProperty ButtonCommandProperty = BindableProperty.Create(nameof(ButtonCommand), typeof(ICommand), typeof(SelfReadingItem),
            propertyChanged: (b, o, n) => ((SelfReadingItem)b).button.IsVisible = n != null);
        public ICommand ButtonCommand
        {
            get { return (ICommand)GetValue(ButtonCommandProperty); }
            set { SetValue(ButtonCommandProperty, value); }
        }

        /// <summary>
        /// The supply the reading belongs to.
        /// </summary>
        public Models.FornitureModel.Output.Record Record { get; set; }

        /// <summary>
        /// The reading: an AutolettureEEModel or AutolettureGASModel record.
        /// </summary>
        public object SelfReading { get; set; }

        /// <summary>
        /// Set in the constructor before any ButtonCommand can be assigned, so the handler always
        /// finds it.
        /// </summary>
        readonly Button button;

        public SelfReadingItem()
        {
            button = RowButton(nameof(ButtonCommand));
            button.ImageSource = "BtnMoreActions.png";
            // Hidden until a command arrives, since the handler does not run for the default null.
            button.IsVisible = false;

            var grid = new Grid { Padding = 10, ColumnSpacing = 10 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.Children.Add(Stack(RowLabel(nameof(Number), 14, true), RowLabel(nameof(Date), 12)), 0, 0);
            // Status is a single bold line in the middle column.
            grid.Children.Add(RowLabel(nameof(Status), 12, true), 1, 0);
            grid.Children.Add(button, 2, 0);
            Content = grid;
        }
    }
}
