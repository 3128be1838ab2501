/*
 * Lists the user's supplies so that one can be picked for a self-reading. On appearing, the page
 * shows a loader, awaits the supply list from App.restManager and turns each record into a
 * GenericItem. Each item's button opens SelfReadingSelected for its record, and the list goes to
 * SetListViewSource before any pending luce or gas filter is replayed.
 */
using Argon.Custom;
using Argon.Utils;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelfReadingsPage : GenericPostHomePage
    {
        Models.FornitureModel.Output results;
        public SelfReadingsPage()
        {
            InitializeComponent();
            SetPageTitle("Autoletture");
        }

        protected override async void OnAppearing()
        {    
            Utilities.ShowLoader();
            results = await App.restManager.getElencoForniture();
            LoadData();
            Utilities.HideLoader();
        }

        void LoadData()
        {
            if (results == null)
                return;

            // A zero Count returns before SetListViewSource, so the previous list and any pending
            // filter flags stay as they are.
            if (results.Count == 0)
                return;

            var _list = new List<GenericItem>();

            foreach(var x in results.Records)
            {
                var item = new GenericItem();
                item.Type = x.TP_Punto;
                item.ID = x.POD;
                item.Address = x.IndirizzoFornitura;
                // Any type other than LUCE gets the gas icon.
                item.Icon = x.TP_Punto == Constants.TipoFornitura.LUCE ? "IconLight.png" : "IconGas.png";
                // foreach gives each iteration a fresh x, so every button opens its own record.
                item.ButtonCommand = new Command(async () => {
                    await Navigation.PushModalAsync(new SelfReadingSelected(x));
                });
                _list.Add(item);
            }

            SetListViewSource(_list);

            if (luceFilter)
            {
                // Each flag is cleared before its handler runs, so the filter is applied once per
                // load; if both flags are set, the gas filter runs last.
                luceFilter = false;
                Luce_Clicked(null, null);
            }
            if (gasFilter)
            {
                gasFilter = false;
                Gas_Clicked(null, null);
            }
        }
    }
}
