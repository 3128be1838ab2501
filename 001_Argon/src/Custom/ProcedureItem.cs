using System.Windows.Input;
using Xamarin.Forms;

namespace Argon.Custom
{
    /// <summary>
    /// Request row: number and opening date, status, and an attachment button that runs
    /// ButtonCommand and shows while ButtonVisibility is true.
    /// </summary>
    public class ProcedureItem : ListItemView
    {
        public static readonly BindableProperty NumberProperty = BindableProperty.Create(nameof(Number), typeof(string), typeof(ProcedureItem));
        public string Number
        {
            get { return (string)GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        public static readonly BindableProperty StatusProperty = BindableProperty.Create(nameof(Status), typeof(string), typeof(ProcedureItem));
        public string Status
        {
            get { return (string)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        public static readonly BindableProperty StatusColorProperty = BindableProperty.Create(nameof(StatusColor), typeof(Color), typeof(ProcedureItem), Color.Black);
        public Color StatusColor
        {
            get { return (Color)GetValue(StatusColorProperty); }
            set { SetValue(StatusColorProperty, value); }
        }

        public static readonly BindableProperty DateOpeningProperty = BindableProperty.Create(nameof(DateOpening), typeof(string), typeof(ProcedureItem));
        public string DateOpening
        {
            get { return (string)GetValue(DateOpeningProperty); }
            set { SetValue(DateOpeningProperty, value); }
        }

        /// <summary>
        /// Whether the request has an attachment to download; true until set.
        /// </summary>
        public static readonly BindableProperty ButtonVisibilityProperty = BindableProperty.Create(nameof(ButtonVisibility), typeof(bool), typeof(ProcedureItem), true);
        /// <summary>
        /// The default is true, so a row whose ButtonVisibility is never set shows the button.
        /// </summary>
        public bool ButtonVisibility
        {
            get { return (bool)GetValue(ButtonVisibilityProperty); }
            set { SetValue(ButtonVisibilityProperty, value); }
        }

        public static readonly BindableProperty ButtonCommandProperty = BindableProperty.Create(nameof(ButtonCommand), typeof(ICommand), typeof(ProcedureItem));
        public ICommand ButtonCommand
        {
            get { return (ICommand)GetValue(ButtonCommandProperty); }
            set { SetValue(ButtonCommandProperty, value); }
        }

        public ProcedureItem()
        {
            Label status = RowLabel(nameof(Status), 12, true);
            // The status text color follows this row's StatusColor.
            status.SetBinding(Label.TextColorProperty, new Binding(nameof(StatusColor), source: this));
            Button button = RowButton(nameof(ButtonCommand));
            // The image is the same on every row; only the command and visibility change per row.
            button.ImageSource = "PDF.png";
            // A hidden button takes no room, so its Auto column shrinks and the two star columns
            // share the freed width.
            button.SetBinding(IsVisibleProperty, new Binding(nameof(ButtonVisibility), source: this));

            var grid = new Grid { Padding = 10, ColumnSpacing = 10 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.Children.Add(Stack(RowLabel(nameof(Number), 14, true), RowLabel(nameof(DateOpening), 12)), 0, 0);
            // Status sits alone in the middle column; RowLabel centers it vertically.
            grid.Children.Add(status, 1, 0);
            grid.Children.Add(button, 2, 0);
            Content = grid;
        }
    }
}
