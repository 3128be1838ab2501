using Xamarin.Forms;

namespace Argon.Custom
{
    /// <summary>
    /// Base of the list rows. Each row type is both the row view and the row data: the page fills
    /// a list of instances, and the template builds another instance bound to each of them.
    /// </summary>
    public abstract class ListItemView : ContentView
    {
        /// <summary>
        /// A label showing the named property of this row.
        /// </summary>
        protected Label RowLabel(string property, double fontSize = 14, bool bold = false)
        {
            var label = new Label { FontSize = fontSize, FontAttributes = bold ? FontAttributes.Bold : FontAttributes.None, VerticalOptions = LayoutOptions.Center };
            label.SetBinding(Label.TextProperty, new Binding(property, source: this));
            return label;
        }

        /// <summary>
        /// A transparent button running the command held in the named property of this row.
        /// </summary>
        protected Button RowButton(string commandProperty)
        {
            var button = new Button { BackgroundColor = Color.Transparent };
            button.SetBinding(Button.CommandProperty, new Binding(commandProperty, source: this));
            return button;
        }

        /// <summary>
        /// A vertical stack of the given views.
        /// </summary>
        protected static StackLayout Stack(params View[] views)
        {
            var stack = new StackLayout { Spacing = 2, VerticalOptions = LayoutOptions.Center };
            foreach (View view in views)
                stack.Children.Add(view);
            return stack;
        }
    }
}
