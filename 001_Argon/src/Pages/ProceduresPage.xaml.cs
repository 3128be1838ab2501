/*
 * Lists the client's procedures and lets the user narrow them by a date range. On appearing, the
 * page decrypts the stored token and client code and fetches with no range. It then passes the
 * result to LoadData, which turns each record into a row and sets both date pickers from the
 * records' dates. Each picker's handler fetches again, using its own new date and the other
 * picker's current date, and reloads through the same path. The handlers share the token, the
 * client code, the last input and the last result through the page's fields.
 */
using Argon.Custom;
using Argon.Models;
using Argon.SlideUpMenu;
using Argon.Utils;
using SlideOverKit;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Argon.Pages
{
    public partial class ProceduresPage : MenuContainerPage
    {
        /// <summary>
        /// Holds the last fetch result. LoadData reads only this field, so each caller assigns it
        /// before calling LoadData.
        /// </summary>
        private PraticheModel.Output results;
        private string token;
        private string codCliente;
        private PraticheModel.Input input;

        public ProceduresPage()
        {
            InitializeComponent();

            // The top bar's menu command opens this slide menu through ShowMenu.
            this.SlideMenu = new UserPanelMenuView();
            this.TopBar.MenuCommand = new Command(() => ShowMenu());
        }

        protected override async void OnAppearing()
        {
            Utilities.ShowLoader();

            // Both keys must already be in Application.Current.Properties, or the indexer throws
            // before any fetch.
            token = Utilities.Decrypt(Application.Current.Properties[Constants.Properties.TOKEN].ToString());
            codCliente = Utilities.Decrypt(Application.Current.Properties[Constants.Properties.COD_CLIENTE].ToString());
            // Both dates are null, so the first fetch sends no date range.
            input = new PraticheModel.Input(token, codCliente, null, null);
            results = await App.restManager.getElencoPratiche(input);
            LoadData();

            Utilities.HideLoader();
        }

        /// <summary>
        /// Rebuilds the list from the last fetch. A null result (an error, already shown) keeps the
        /// previous rows; an empty one empties the list when a new date range finds nothing.
        /// </summary>
        private void LoadData()
        {
            if (results == null) return;

            ListView.ItemsSource = null;            

            if (results.Count == 0) return;

            // If the count is non-zero but Records is null, the method returns and the list stays
            // cleared.
            if (results == null || results.Records == null)
                return;

            List<ProcedureItem> data = new List<ProcedureItem>();

            foreach (var item in results.Records)
            {
                var item1 = new ProcedureItem();
                item1.Number = item.IDPratica.ToString();
                item1.Status = item.StatoPratica;                
                item1.DateOpening = item.DataInserimento;
                item1.ButtonVisibility = item.Allegato;
                // Each row's command captures its own record from this iteration, so tapping the
                // button asks for that record's attachment by its ID.
                item1.ButtonCommand = new Command(async () =>
                {
                    Utilities.ShowLoader();

                    await App.restManager.getAllegatoPratica(item.IDPratica.ToString());

                    Utilities.HideLoader();
                });

                data.Add(item1);
            }

            ListView.ItemsSource = data;

            // The pickers take their dates from the records' positions, not from the smallest and
            // largest dates. If the records come as [10/05, 01/05], From becomes 01/05 and To
            // becomes 10/05. ParseExact throws if a date string does not match
            // Constants.DatePickerFormat.
            var dateFrom = results.Records.Last();
            var dateTo = results.Records.First();

            DateFrom.Date = DateTime.ParseExact(dateFrom.DataInserimento, Constants.DatePickerFormat, CultureInfo.InvariantCulture);
            DateTo.Date = DateTime.ParseExact(dateTo.DataInserimento, Constants.DatePickerFormat, CultureInfo.InvariantCulture); ;
        }

        private async void Handle_DateFromSelected(object sender, FocusEventArgs e)
        {
            Utilities.ShowLoader();

            // The sender's date is the new start, and the end comes from the other picker's
            // current value.
            var dateFrom = ((BorderlessDatePicker)sender).Date.ToString(Constants.DatePickerFormat);
            var dateTo = DateTo.Date.ToString(Constants.DatePickerFormat);
            input = new PraticheModel.Input(token, codCliente, dateFrom, dateTo);
            results = await App.restManager.getElencoPratiche(input);
            LoadData();

            Utilities.HideLoader();
        }

        private async void Handle_DateToSelected(object sender, FocusEventArgs e)
        {
            Utilities.ShowLoader();

            var test = (BorderlessDatePicker)sender;
            var dateFrom = DateFrom.Date.ToString(Constants.DatePickerFormat);
            // Mirrors the start handler: the sender's date is the new end, and the start comes
            // from the DateFrom picker.
            var dateTo = test.Date.ToString(Constants.DatePickerFormat);
            input = new PraticheModel.Input(token, codCliente, dateFrom, dateTo);
            results = await App.restManager.getElencoPratiche(input);
            LoadData();

            Utilities.HideLoader();
        }

        /// <summary>
        /// Replaces the list with three fixed rows that set StatusColor, which LoadData does not.
        /// Their buttons show an alert instead of calling the REST manager.
        /// </summary>
        private void PopulateTest()
        {
            List<ProcedureItem> data = new List<ProcedureItem>();

            var item1 = new ProcedureItem();
            item1.Number = "FT0200423";
            item1.Status = "Da Pagare";
            item1.StatusColor = Color.Red;
            item1.DateOpening = "04/08/2018";
            item1.ButtonCommand = new Command(() => DisplayAlert("Test", "Work in progress", "Ok"));
            data.Add(item1);

            item1 = new ProcedureItem();
            item1.Number = "FT0200423";
            item1.Status = "Pagata";
            item1.StatusColor = Color.Green;
            item1.DateOpening = "04/07/2018";
            item1.ButtonCommand = new Command(() => DisplayAlert("Test", "Work in progress", "Ok"));
            data.Add(item1);

            item1 = new ProcedureItem();
            item1.Number = "FT0200423";
            item1.Status = "Pagata";
            item1.StatusColor = Color.Green;
            item1.DateOpening = "04/06/2018";
            item1.ButtonCommand = new Command(() => DisplayAlert("Test", "Work in progress", "Ok"));
            data.Add(item1);

            ListView.ItemsSource = data;
        }
    }
}
