/*
 * Shows a list of GenericItem entries under a slide-up user menu, with two toggles that narrow the
 * list to TipoFornitura.LUCE or GAS items and a popup search by ID and address text.
 * SetListViewSource must run first: it stores the full list in _genericItems, which search and
 * reset read from, and in genericItems, which the type toggles filter. At most one of luceFilter
 * and gasFilter is true, and SearchAction and ResetAction use them to choose which list to rebuild
 * and show. Icon sources and the search flag come from application resources read once in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Argon.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Argon.Popup;
using Rg.Plugins.Popup.Services;
using static Argon.Constants;
using Xamarin.Essentials;

namespace Argon.Custom
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenericPostHomePage : SlideOverKit.MenuContainerPage
    {

        /// <summary>
        /// The unfiltered list given to SetListViewSource; SearchAction and ResetAction start from
        /// it.
        /// </summary>
        private List<GenericItem> _genericItems = new List<GenericItem>();
        /// <summary>
        /// The list shown when no type toggle is on; a search with no toggle active replaces it
        /// with its matches.
        /// </summary>
        private List<GenericItem> genericItems;
        private List<GenericItem> luceItems;
        private List<GenericItem> gasItems;

        /// <summary>
        /// Image sources for the toggles, read from application resources so each click only swaps
        /// strings.
        /// </summary>
        private string filterLightSelected;
        private string filterLightUnselected;
        private string filterGasSelected;
        private string filterGasUnselected;

        /// <summary>
        /// The last search terms, handed back to SearchPopup so it opens with them filled in.
        /// </summary>
        private string podFilter;
        private string addressFilter;

        protected bool luceFilter = false;
        protected bool gasFilter = false;
        protected bool hasSearchFilter;

        public GenericPostHomePage()
        {
            InitializeComponent();
            SlideMenu = new SlideUpMenu.UserPanelMenuView();
            TopBar.MenuCommand = new Command(() =>
            {
                ShowMenu();
            });

            filterLightSelected = (string)Application.Current.Resources["FilterLightSelected"];
            filterLightUnselected = (string)Application.Current.Resources["FilterLightUnselected"];
            filterGasSelected = (string)Application.Current.Resources["FilterGasSelected"];
            filterGasUnselected = (string)Application.Current.Resources["FilterGasUnselected"];
            // This is an unboxing cast, so the resource must exist and hold a bool.
            hasSearchFilter = (bool)Application.Current.Resources["SearchFilter"];
        }

        void Menu_Clicked(object sender, EventArgs e)
        {
            ShowMenu();
        }

        private void Go_Back(object sender, EventArgs e)
        {
            // Opens a new MainPage modally rather than popping this page from the stack.
            Navigation.PushModalAsync(new MainPage());
        }

        public void SetPageTitle(string titolo)
        {
            PageTitle.Text = titolo;
        }

        /// <summary>
        /// A null list counts as zero items and hides the search button, but it still becomes the
        /// ListView source.
        /// </summary>
        public void SetListViewSource(List<GenericItem> list)
        {
            // The search button appears only when the count exceeds MainPage.NumPuntiListBox and
            // the SearchFilter resource is true.
            if((list?.Count ?? 0) > MainPage.NumPuntiListBox && hasSearchFilter)
            {
                this.ButtonSearch.IsVisible = true;
            }
            else
            {
                this.ButtonSearch.IsVisible = false;
            }
                
            // Both fields point to the same list until a search replaces genericItems.
            this._genericItems = this.genericItems = list;

            this.ListView.ItemsSource = genericItems;
        }

        public ListView GetListView()
        {
            return ListView;
        }



        /// <summary>
        /// Turning the toggle off restores genericItems and unselects both icons. Turning it on
        /// filters genericItems, so the result keeps any search narrowing that was done with no
        /// toggle active.
        /// </summary>
        protected void Luce_Clicked(object sender, EventArgs e)
        {
            if (luceFilter == true)
            {
                ListView.ItemsSource = genericItems;
                luceFilter = false;
                FilterLight.Source = filterLightUnselected;
                FilterGas.Source = filterGasUnselected;
                // Xamarin.Forms names fonts differently per platform: iOS takes the family name,
                // Android takes asset file#family, and other platforms take an Assets path.
                FilterLightLabel.FontFamily = Device.RuntimePlatform == Device.iOS ? "OpenSans-Regular" : Device.RuntimePlatform == Device.Android ? "OpenSans-Regular.ttf#OpenSans-Regular" : @"Assets/OpenSans-Regular.ttf#OpenSans-Regular";

            }
            else
            {
                luceItems = new List<GenericItem>();
                foreach (GenericItem item in genericItems)
                {
                    if (item.Type == TipoFornitura.LUCE)
                    {
                        luceItems.Add(item);
                    }
                }
                ListView.ItemsSource = luceItems;
                luceFilter = true;
                // Clearing gasFilter keeps the two toggles mutually exclusive.
                gasFilter = false;
                FilterLight.Source = filterLightSelected;
                FilterGas.Source = filterGasUnselected;
                FilterLightLabel.FontFamily = Device.RuntimePlatform == Device.iOS ? "OpenSans-Bold" : Device.RuntimePlatform == Device.Android ? "OpenSans-Bold.ttf#OpenSans-Bold" : @"Assets/OpenSans-Bold.ttf#OpenSans-Bold";
                FilterGasLabel.FontFamily = Device.RuntimePlatform == Device.iOS ? "OpenSans-Regular" : Device.RuntimePlatform == Device.Android ? "OpenSans-Regular.ttf#OpenSans-Regular" : @"Assets/OpenSans-Regular.ttf#OpenSans-Regular";

            }
        }

        /// <summary>
        /// Mirror of Luce_Clicked for TipoFornitura.GAS, including the same mutual exclusion.
        /// </summary>
        protected void Gas_Clicked(object sender, EventArgs e)
        {
            if(gasFilter == true)
            {
                ListView.ItemsSource = genericItems;
                gasFilter = false;
                FilterGas.Source = filterGasUnselected;
                FilterLight.Source = filterLightUnselected;
                FilterGasLabel.FontFamily = Device.RuntimePlatform == Device.iOS ? "OpenSans-Regular" : Device.RuntimePlatform == Device.Android ? "OpenSans-Regular.ttf#OpenSans-Regular" : @"Assets/OpenSans-Regular.ttf#OpenSans-Regular";
            }
            else
            {
                gasItems = new List<GenericItem>();
                foreach(GenericItem item in genericItems)
                {
                    if (item.Type == TipoFornitura.GAS)
                    {
                        gasItems.Add(item);
                    }
                }
                this.ListView.ItemsSource = gasItems;
                gasFilter = true;
                luceFilter = false;
                FilterGas.Source = filterGasSelected;
                FilterLight.Source = filterLightUnselected;
                FilterGasLabel.FontFamily = Device.RuntimePlatform == Device.iOS ? "OpenSans-Bold" : Device.RuntimePlatform == Device.Android ? "OpenSans-Bold.ttf#OpenSans-Bold" : @"Assets/OpenSans-Bold.ttf#OpenSans-Bold";
                FilterLightLabel.FontFamily = Device.RuntimePlatform == Device.iOS ? "OpenSans-Regular" : Device.RuntimePlatform == Device.Android ? "OpenSans-Regular.ttf#OpenSans-Regular" : @"Assets/OpenSans-Regular.ttf#OpenSans-Regular";
            }
        }

        /// <summary>
        /// Called by SearchPopup to clear the terms, rebuild all three lists from _genericItems,
        /// and show the one matching the active toggle.
        /// </summary>
        private void ResetAction()
        {
            podFilter = String.Empty;
            addressFilter = String.Empty;
            this.genericItems = _genericItems;
            luceItems = genericItems.Where(x => x.Type == TipoFornitura.LUCE).ToList();
            gasItems = genericItems.Where(x => x.Type == TipoFornitura.GAS).ToList();
            if (luceFilter)
            {
                this.ListView.ItemsSource = luceItems;
            }
            else if(gasFilter)
            {
                this.ListView.ItemsSource = gasItems;
            }
            else
            {
                this.ListView.ItemsSource = genericItems;
            }

            this.ButtonSearch.BackgroundColor = Color.Transparent;
            this.ButtonSearch.TextColor = (Xamarin.Forms.Color)Application.Current.Resources["MainColor"];
        }

        /// <summary>
        /// Called by SearchPopup. It filters _genericItems case-insensitively and shows the result
        /// for the active toggle. Items with a null ID or Address are always dropped, even when
        /// both terms are empty.
        /// </summary>
        private void SearchAction(string pod, string address)
        {

            // Null terms become empty strings. Contains("") is true, so a blank term matches every
            // non-null value. For example, pod "IT00" with address null keeps only items whose
            // lowercased ID contains "it00".
            podFilter = pod = pod ?? String.Empty;
            addressFilter = address = address ?? String.Empty;

            if (luceFilter)
            {
                luceItems = _genericItems.Where(x => x.Type == TipoFornitura.LUCE && x.ID != null && x.ID.ToLower().Contains(pod.ToLower()) && x.Address != null && x.Address.ToLower().Contains(address.ToLower())).ToList();
                this.ListView.ItemsSource = luceItems;
            }
            else if(gasFilter)
            {
                gasItems = _genericItems.Where(x => x.Type == TipoFornitura.GAS && x.ID != null && x.ID.ToLower().Contains(pod.ToLower()) && x.Address != null && x.Address.ToLower().Contains(address.ToLower())).ToList();
                this.ListView.ItemsSource = gasItems;
            }
            else
            {
                genericItems = _genericItems.Where(x => x.ID != null && x.ID.ToLower().Contains(pod.ToLower()) && x.Address != null && x.Address.ToLower().Contains(address.ToLower())).ToList();
                this.ListView.ItemsSource = genericItems;
            }

            // The button is filled with MainColor while any term is set. With no terms it goes
            // back to outline style, as in ResetAction.
            if (!String.IsNullOrEmpty(pod) || !String.IsNullOrEmpty(address))
            {
                this.ButtonSearch.BackgroundColor = (Xamarin.Forms.Color)Application.Current.Resources["MainColor"];
                this.ButtonSearch.TextColor = Color.White;
            }
            else
            {
                this.ButtonSearch.BackgroundColor = Color.Transparent;
                this.ButtonSearch.TextColor = (Xamarin.Forms.Color)Application.Current.Resources["MainColor"];
            }   
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Passes the two actions as callbacks, so the popup drives filtering on this page.
            await PopupNavigation.Instance.PushAsync(new SearchPopup(SearchAction, ResetAction, podFilter, addressFilter), true);
        }
    }
}
