using Xamarin.Forms;

namespace Argon.Custom
{
    /// <summary>
    /// Caption and value row of the contract details.
    /// </summary>
    public class ContractListItem : ListItemView
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(string), typeof(ContractListItem));
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(ContractListItem));
        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public ContractListItem()
        {
            // Colors come from dynamic resources, so a theme change also restyles rows already on
            // screen.
            Label header = RowLabel(nameof(Header), 14, true);
            header.SetDynamicResource(Label.TextColorProperty, "ContractMainColor");
            Label value = RowLabel(nameof(Value));
            value.SetDynamicResource(Label.TextColorProperty, "ContractSecondaryColor");
            Padding = new Thickness(10, 5);
            // Header sits above Value in one vertical stack.
            Content = Stack(header, value);
        }
    }
}
