/*
 * Shows the user's supply points as a list: each time the page appears it fetches them over REST
 * behind a loader, builds one item per record whose button opens that record's detail page
 * modally, then reapplies any active light or gas filter.
 */
using static Argon.Constants;
using Argon.Custom;
using static Argon.Models.FornitureModel;
using Argon.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumptionsPage : GenericPostHomePage
    {
        private Output results;

        public ConsumptionsPage()
        {
            InitializeComponent();

            SetPageTitle("Consumi");
        }

        protected override async void OnAppearing()
        {
            Utilities.ShowLoader();

            // Runs on every appearance, not only the first.
            results = await App.restManager.getElencoForniture();
            LoadData();

            Utilities.HideLoader();
        }

        private void LoadData()
        {
            // A null result leaves the current list source untouched.
            if (results == null)
                return;

            var list = new System.Collections.Generic.List<GenericItem>();
            GenericItem genericItem;

            foreach (Output.Record record in results.Records)
            {
                genericItem = new GenericItem();

                genericItem.Type = record.TP_Punto;
                genericItem.ID = record.POD;
                genericItem.Address = record.IndirizzoFornitura;
                // Any type other than LUCE gets the gas icon.
                genericItem.Icon = record.TP_Punto == TipoFornitura.LUCE ? "IconLight.png" : "IconGas.png";
                genericItem.ButtonCommand = new Command(
                    async () =>
                    {
                        // The lambda captures this iteration's record, so each button opens its
                        // own supply.
                        await Navigation.PushModalAsync(new ConsumptionSelectedPage(record));
                    });

                list.Add(genericItem);
            }

            SetListViewSource(list);

            // Each flag is cleared before its click handler is called with null arguments to
            // reapply that filter to the new source.
            if (luceFilter)
            {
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
