/*
 * Code-behind for a reusable top bar view that exposes a bindable MenuCommand for XAML and a
 * Go_Back handler that closes the current modal page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Custom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ArgonTopBar : ContentView
    {
        /// <summary>
        /// Registered without a default value, so MenuCommand is null until it is set or bound.
        /// </summary>
        public static readonly BindableProperty MenuCommandProperty = BindableProperty.Create("MenuCommand", typeof(Command), typeof(ArgonTopBar));
        public Command MenuCommand
        {
            get { return (Command)GetValue(MenuCommandProperty); }
            set { SetValue(MenuCommandProperty, value); }
        }

        public ArgonTopBar()
        {
            InitializeComponent();
        }

        void Go_Back(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
