/*
 * Extends Entry with two bindable boolean flags that mark a field as a username or a password
 * input; the class itself only stores these flags.
 */
using Xamarin.Forms;

namespace Argon.Custom
{
    public class BorderlessEntry : Entry
    {
        public static readonly BindableProperty IsUsernameFieldProperty =
        BindableProperty.Create("IsUsernameField", typeof(bool), typeof(BorderlessEntry), null);

        /// <summary>
        /// Both flags can be true at once, because nothing here makes them exclusive.
        /// </summary>
        public bool IsUsernameField
        {
            get { return (bool)GetValue(IsUsernameFieldProperty); }
            set { SetValue(IsUsernameFieldProperty, value); }
        }

        public static readonly BindableProperty IsPasswordFieldProperty =
        BindableProperty.Create("IsPasswordField", typeof(bool), typeof(BorderlessEntry), null);

        public bool IsPasswordField
        {
            get { return (bool)GetValue(IsPasswordFieldProperty); }
            set { SetValue(IsPasswordFieldProperty, value); }
        }
    }
}
