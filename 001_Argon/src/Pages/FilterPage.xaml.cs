/*
 * Runs a filter screen whose title follows the filter type it is opened with, and which can slide
 * up a user panel menu from either the top bar or the menu button. Two toggles, luce and gas,
 * exclude each other: each tap swaps their background images and switches their labels between
 * bold and regular fonts.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Argon.Constants;
using Xamarin.Essentials;

namespace Argon.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FilterPage : SlideOverKit.MenuContainerPage
	{
		/// <summary>
		/// Both start false and each select branch clears the other, so at most one is ever true.
		/// </summary>
		protected bool luceFilter = false, gasFilter = false;
		public FilterPage(Constants.FilterType Type)
		{
			InitializeComponent();
			// SlideMenu must be set before ShowMenu runs, which can happen through
			// TopBar.MenuCommand or Menu_Clicked.
			this.SlideMenu = new SlideUpMenu.UserPanelMenuView();

			TopBar.MenuCommand = new Command(() =>
			{
				this.ShowMenu();

			});
			// A Type with no case here leaves PageTitle.Text unchanged.
			switch (Type)
			{
				case Constants.FilterType.Forniture:
					SetPageTitle("Forniture");
					break;
				case Constants.FilterType.Fatture:
					SetPageTitle("Fatture");
					break;
				case Constants.FilterType.Autoletture:
					SetPageTitle("Autoletture");
					break;
				case Constants.FilterType.Consumi:
					SetPageTitle("Consumi");
					break;
			}
		}
		async void Search_Clicked(System.Object sender, System.EventArgs e)
		{
			string PodPdrText = POD.Text;
			string ViaText = Via.Text;
			string TipoText = Tipo.Text;
		}
		void Menu_Clicked(System.Object sender, System.EventArgs e)
		{
			this.ShowMenu();
		}

		void Go_Back(System.Object sender, System.EventArgs e)
		{
			// MainPage pushed this page modally, so popping it goes back there.
			Navigation.PopModalAsync();
		}
		public void SetPageTitle(string titolo)
		{
			PageTitle.Text = titolo;
		}
		protected void Luce_Clicked(object sender, EventArgs e)
		{
			// Tapping an active luce toggle turns it off, leaving neither filter selected and both
			// backgrounds unselected.
			if (luceFilter)
			{
				luceFilter = false;
				FilterLight.Source = "BgFilterUnselected.png";
				FilterGas.Source = "BgFilterUnselected.png";
				// Font strings differ per platform: iOS takes the font name, Android the bundled
				// file plus #name, and any other platform an Assets path.
				FilterLightLabel.FontFamily = Device.RuntimePlatform == "iOS" ? "OpenSans-Regular" : (Device.RuntimePlatform == "Android" ? "OpenSans-Regular.ttf#OpenSans-Regular" : "Assets/OpenSans-Regular.ttf#OpenSans-Regular");
			}
			else
			{
				luceFilter = true;
				// Clearing gas here means tapping luce while gas is on moves the selection rather
				// than adding to it.
				gasFilter = false;
				FilterLight.Source = "BgFilterLight.png";
				FilterGas.Source = "BgFilterUnselected.png";
				FilterLightLabel.FontFamily = Device.RuntimePlatform == "iOS" ? "OpenSans-Bold" : (Device.RuntimePlatform == "Android" ? "OpenSans-Bold.ttf#OpenSans-Bold" : "Assets/OpenSans-Bold.ttf#OpenSans-Bold");
				FilterGasLabel.FontFamily = Device.RuntimePlatform == "iOS" ? "OpenSans-Regular" : (Device.RuntimePlatform == "Android" ? "OpenSans-Regular.ttf#OpenSans-Regular" : "Assets/OpenSans-Regular.ttf#OpenSans-Regular");
			}
		}
		protected void Gas_Clicked(object sender, EventArgs e)
		{
			// Mirrors Luce_Clicked with the two toggles' roles swapped.
			if (gasFilter)
			{
				gasFilter = false;
				FilterGas.Source = "BgFilterUnselected.png";
				FilterLight.Source = "BgFilterUnselected.png";
				FilterGasLabel.FontFamily = Device.RuntimePlatform == "iOS" ? "OpenSans-Regular" : (Device.RuntimePlatform == "Android" ? "OpenSans-Regular.ttf#OpenSans-Regular" : "Assets/OpenSans-Regular.ttf#OpenSans-Regular");
			}
			else
			{
				gasFilter = true;
				luceFilter = false;
				FilterGas.Source = "BgFilterGas.png";
				FilterLight.Source = "BgFilterUnselected.png";
				FilterGasLabel.FontFamily = Device.RuntimePlatform == "iOS" ? "OpenSans-Bold" : (Device.RuntimePlatform == "Android" ? "OpenSans-Bold.ttf#OpenSans-Bold" : "Assets/OpenSans-Bold.ttf#OpenSans-Bold");
				FilterLightLabel.FontFamily = Device.RuntimePlatform == "iOS" ? "OpenSans-Regular" : (Device.RuntimePlatform == "Android" ? "OpenSans-Regular.ttf#OpenSans-Regular" : "Assets/OpenSans-Regular.ttf#OpenSans-Regular");
			}
		}
	}
}
