/*
 * Shows the user's supply contracts as a list of items. On each appearance the page shows a
 * loader, fetches the contracts from the REST manager into a field, then builds one item per
 * record and binds the list. Each item's button opens a contract page chosen by the
 * "ContractsGrid" resource.
 */
using Argon.Custom;
using Argon.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using SlideOverKit;
using System;
using Microcharts;
using Microcharts.Forms;
using SkiaSharp;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;

namespace Argon.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContractsPage : GenericPostHomePage
    {
        private Argon.Models.FornitureModel.Output results;
        public ContractsPage()
        {
            InitializeComponent();
            // Business users see the title "Forniture", everyone else sees "Contratti".
            string pageTitle = App.isUserBusiness ? "Forniture" : "Contratti";
            SetPageTitle(pageTitle);
        }

        protected async override void OnAppearing()
        {
            Utilities.ShowLoader();
            // The field is replaced on every appearance, so returning to the page reloads the
            // data.
            results = await App.restManager.getElencoForniture();
            LoadData();
            Utilities.HideLoader();
        }

        void LoadData()
        {
            // On null or zero results the list is not rebound and the pending filters are left
            // unapplied.
            if (results == null)
                return;
            if (results.Count == 0)
                return;
            // This cast throws if the resource is not a bool.
            bool gridOfContracts = (bool)Application.Current.Resources["ContractsGrid"];
            List<GenericItem> source = new List<GenericItem>();
            foreach (Argon.Models.FornitureModel.Output.Record record in results.Records)
            {
                GenericItem model = new GenericItem();
                model.Type = record.TP_Punto;
                model.ID = record.POD;
                model.Address = record.IndirizzoFornitura;
                // Any type other than LUCE gets the gas icon.
                model.Icon = (record.TP_Punto == Constants.TipoFornitura.LUCE) ? "IconLight.png" : "IconGas.png";
                if (gridOfContracts)
                {
                    model.ButtonCommand = new Command(async () =>
                    {
                        // In C# each loop pass has its own record variable, so each button opens
                        // the page for its own record.
                        await Navigation.PushModalAsync(new ContractSelectedPage(record));
                    });
                }
                else
                {
                    model.ButtonCommand = new Command(async () =>
                    {
                        await Navigation.PushModalAsync(new ContractSelectedListPage(record));
                    });
                }
                source.Add(model);
            }
            SetListViewSource(source);
            if (luceFilter)
            {
                // Each flag is cleared before its handler runs, and the handler receives null for
                // both sender and args.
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
