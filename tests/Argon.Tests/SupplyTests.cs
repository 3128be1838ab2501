using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Argon.Custom;
using Argon.Pages;
using Argon.Popup;
using SkiaSharp;
using Xam.Plugin.TabView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Argon.Tests
{
    /// <summary>Jobs 6 to 9 for C1001, whose supplies are EE (POD below) and GAS (PDR).</summary>
    public class SupplyTests
    {
        /// <summary>
        /// The two supply ids, used both as row text to tap and as expected ids.
        /// </summary>
        const string Pod = "IT001E04471203", Pdr = "00881200933164";

        [Fact]
        public void Contracts_ListSupplies_RowOpensTabbedDetails_BottomButtonsOpenReadingsAndBills()
        {
            using var app = Start();
            var page = Open<ContractsPage>(app, "Contratti");
            // Each supply row shows its id, an icon for its kind and its address.
            Assert.Equal(new[] { (Pod, "IconLight.png", "Via Roma 10, 20121 Milano (MI)"), (Pdr, "IconGas.png", "Via Roma 10, 20121 Milano (MI)") },
                Rows<GenericItem>(app, page, 2).Select(r => (r.ID, File(r.Icon), r.Address)));
            // Without the SearchFilter flag the search button is hidden.
            Assert.False(page.FindByName<Button>("ButtonSearch").IsVisible);

            // Tapping the POD row opens the tabbed detail, whose data arrives asynchronously,
            // hence the wait on the distributor text.
            app.Tap(Pod);
            var detail = app.Wait<ContractSelectedListPage>();
            Assert.True(app.Host.RunUntil(() => app.Texts().Contains("Reti Elettriche Lombarde")));
            Assert.Subset(Texts(app), new HashSet<string> { "220 V", "3 kW" });
            app.Tap("Contratto");
            Assert.Subset(Texts(app), new HashSet<string> { "RSSMRA80A01H501U", "2700 kWh" });
            // The selected tab's header is black and the others gray.
            Assert.Equal(new[] { Color.Gray, Color.Black, Color.Gray }, new[] { "TabTecnico", "TabContratto", "TabFatturazione" }.Select(t => detail.FindByName<TabItem>(t).HeaderTextColor));
            app.Tap("Fatturazione");
            Assert.Contains("mario.rossi@example.it", Texts(app));

            // Bottom-bar buttons are found by the image beside them: the third opens the supply's
            // self-reading page titled with the POD, the second opens the bills web page.
            Bottom(app, "BtnBottomThird.png");
            Assert.Equal(Pod, app.Wait<SelfReadingSelected>().FindByName<Label>("PageTitle").Text);
            app.TapImage("LeftArrow.png");
            app.Wait<ContractSelectedListPage>();
            Bottom(app, "BtnBottomSecond.png");
            app.Wait<NexiWebPage>();
        }

        [Fact]
        public void ContractFilters_NarrowAndRestore_SearchByPodAndAddressResets_GridOpensContractSelectedPage()
        {
            // SearchFilter shows the search button; ContractsGrid makes a row open
            // ContractSelectedPage instead of the tabbed page.
            using var app = Start(("SearchFilter", true), ("ContractsGrid", true));
            var page = Open<ContractsPage>(app, "Contratti");
            Rows<GenericItem>(app, page, 2);
            var all = new[] { Pod, Pdr };
            // Each filter toggles: the first tap narrows the list to that kind and marks the
            // filter as selected, the second restores both rows.
            app.Tap("LUCE");
            Assert.Equal(new[] { Pod }, Ids(page));
            Assert.Equal("BgFilterSelected.png", File(page.FindByName<Image>("FilterLight").Source));
            app.Tap("LUCE");
            Assert.Equal(all, Ids(page));
            app.Tap("GAS");
            Assert.Equal(new[] { Pdr }, Ids(page));
            app.Tap("GAS");
            Assert.Equal(all, Ids(page));

            // The portal's NUM_PUNTI_LISTBOX is 1, below the two supplies.
            var search = page.FindByName<Button>("ButtonSearch");
            // The POD "IT001E04471203" contains "E0447", so the lowercase text still matches, as
            // does "MILANO" against the address "Milano".
            Search(app, "e0447", "MILANO");
            Assert.Equal(new[] { Pod }, Ids(page));
            // An active search turns the button text white.
            Assert.Equal(Color.White, search.TextColor);
            // The GAS filter on top of a POD-only search leaves nothing, so filter and search
            // combine.
            app.Tap("GAS");
            Assert.Empty(Ids(page));
            app.Tap("GAS");
            // Reopening the popup shows the previous "e0447"; an empty POD with "Torino" matches
            // neither supply.
            Search(app, "", "Torino", "e0447");
            Assert.Empty(Ids(page));
            // Reset in the popup clears both search and filters, so the button background returns
            // to transparent.
            app.Tap("CERCA");
            app.Tap("Reset");
            Assert.Equal(all, Ids(page));
            Assert.Equal(Color.Transparent, search.BackgroundColor);

            // With ContractsGrid, the PDR row opens the grid page, whose labels fill after the
            // portal replies.
            app.Tap(Pdr);
            var grid = app.Wait<ContractSelectedPage>();
            Assert.True(app.Host.RunUntil(() => grid.FindByName<Label>("Distributore").Text == "Gas Reti Milano"));
            Assert.Equal(new[] { "PDR", "G4", Pdr, "950Smc", "Addebito diretto SEPA", "Trimestrale" },
                new[] { "LabelPODPDR", "ClasseMisuratore", "POD", "Consumo", "ModalitaPagamento", "Frequenza" }.Select(n => grid.FindByName<Label>(n).Text));
        }

        [Fact]
        public void Bills_AsShipped_OpenThePortalsPaymentPage_RefusalShowsItsMessage()
        {
            using var app = Start();
            var state = app.Portal.State;
            var customer = state.Customer(Driver.Customer);
            // Kept so the real hash can be put back for the second half.
            var hash = customer.PasswordHash;
            // With the stored hash changed, the portal refuses the credentials the app sends for
            // the bills page, and the app shows that refusal.
            lock (state.Sync) customer.PasswordHash = "changed";
            app.Tap("Fatture");
            var alert = app.WaitAlert();
            Assert.Equal(("Attenzione", "Credenziali non valide"), (alert.Title, alert.Message));

            lock (state.Sync) customer.PasswordHash = hash;
            var url = ((UrlWebViewSource)Open<NexiWebPage>(app, "Fatture").FindByName<WebView>("WebView").Source).Url;
            // The web page loads the payments path plus the page key of the only session not
            // ended; Sessions is read under the lock.
            lock (state.Sync) Assert.Equal(app.Portal.Url + PortalStub.Portal.PaymentsPath + "/" + state.Sessions.Single(s => !s.Ended).PageKey, url);
        }

        [Fact]
        public void Bills_WithoutWebview_ListInRange_DatesReload_RowDownloadsCompletePdfAndOpensIt()
        {
            // Turning WebviewCustomPayments off makes bills a native list instead of the web page.
            using var app = Start(("WebviewCustomPayments", false));
            var page = Supply<InvoicesPage, InvoiceSelectedPage>(app, "Fatture", Pod);
            var rows = Rows<InvoiceItem>(app, page, 8);
            // The newest bill comes first: unpaid in red with its amount in euros; the oldest of
            // the eight is paid, in green.
            Assert.Equal(("FE/2026/000641", "DA PAGARE", Color.Red, "86,75€", "04/12/2026", "PDF.png"),
                (rows[0].Number, rows[0].Status, rows[0].StatusColor, rows[0].Amount, rows[0].Expiration, File(rows[0].Icon)));
            Assert.Equal(("FE/2025/000112", "PAGATA", Color.Green), (rows[7].Number, rows[7].Status, rows[7].StatusColor));
            Assert.Equal((new DateTime(2025, 2, 14), new DateTime(2026, 11, 13)), Span(page));

            // Picking 01/01/2026 reloads four bills, and DateFrom then moves to 13/02/2026 instead
            // of keeping the picked date.
            Pick(page.FindByName<DatePicker>("DateFrom"), new DateTime(2026, 1, 1));
            rows = Rows<InvoiceItem>(app, page, 4);
            Assert.Equal("FE/2026/000121", rows[3].Number);
            Assert.Equal(new DateTime(2026, 2, 13), Span(page).From);

            // rows[3] is bill 5005 and rows[0] bill 5008; each tap must download the complete PDF
            // and open it.
            Downloads(app, "5005", () => Driver.Click(RowButton(rows[3])));
            Downloads(app, "5008", () => Driver.Click(RowButton(rows[0])));

            // No bill from December on: the list empties instead of keeping the earlier rows.
            Pick(page.FindByName<DatePicker>("DateFrom"), new DateTime(2026, 12, 1));
            // Zero rows expected, so the old rows must be cleared.
            Rows<InvoiceItem>(app, page, 0);
        }

        [Fact]
        public void Bills_WithNexi_UnpaidRowShowsItsIconAndOffersChoicePopup_WhoseDownloadSavesAndOpensThePdf()
        {
            // With Nexi enabled, an unpaid row shows a more-actions button that opens a choice
            // popup instead of downloading.
            using var app = Start(("WebviewCustomPayments", false), ("PaymentNexiEnabled", true));
            var rows = Rows<InvoiceItem>(app, Supply<InvoicesPage, InvoiceSelectedPage>(app, "Fatture", Pdr), 6);
            Assert.Equal(new[] { ("DA PAGARE", "BtnMoreActions.png"), ("PAGATA", "PDF.png") }, rows.Take(2).Select(r => (r.Status, File(RowButton(r).ImageSource))));

            Driver.Click(RowButton(rows[0]));
            app.Wait<InvoiceChoicePopup>();
            // Opening the popup alone opens no file.
            Assert.Empty(Launcher.OpenedFiles);
            Downloads(app, "6006", () => app.TapImage("BtnPDF.png"));
        }

        [Fact]
        public void SelfReadings_Gas_NewestFirst_DatesReload_NewReadingStoredAndListed_RowOpensDetail()
        {
            using var app = Start();
            var page = Supply<SelfReadingsPage, SelfReadingSelected>(app, "Autoletture", Pdr);
            // Five readings, newest first.
            var rows = Rows<SelfReadingItem>(app, page, 5);
            Assert.Equal(("GM-0093316", "15/09/2026", "IN LAVORAZIONE"), (rows[0].Number, rows[0].Date, rows[0].Status));
            Assert.Equal((new DateTime(2025, 9, 15), new DateTime(2026, 9, 15)), Span(page));
            // From 01/01/2026 three readings remain, the oldest dated 15/03/2026.
            Pick(page.FindByName<DatePicker>("DateFrom"), new DateTime(2026, 1, 1));
            Assert.Equal("15/03/2026", Rows<SelfReadingItem>(app, page, 3)[2].Date);

            var today = DateTime.Today.ToString("dd/MM/yyyy");
            // For a gas supply the new-reading page hides the electricity band fields.
            Assert.False(Open<NewSelfReadingPage>(app, "AGGIUNGI").FindByName<StackLayout>("Layout_EE").IsVisible);
            // Saving with no reading alerts an error; Settle lets pending work finish, and the
            // page must still be there.
            app.Tap("SALVA");
            var refused = app.WaitAlert();
            Assert.Equal(("Errore", "Inserire una lettura valida"), (refused.Title, refused.Message));
            app.Host.Settle();
            Assert.IsType<NewSelfReadingPage>(app.Page);
            // With a value, saving stores a reading dated today, alerts success as the second
            // alert and returns to a list of six with the new one first.
            app.Fill("Segnante", "3900");
            app.Tap("SALVA");
            Assert.Equal($"Autolettura del {today} registrata correttamente", app.WaitAlert(2).Message);
            rows = Rows<SelfReadingItem>(app, app.Wait<SelfReadingSelected>(), 6);
            Assert.Equal((today, "IN LAVORAZIONE"), (rows[0].Date, rows[0].Status));
            // Supplies[1] is the PDR, and the new reading is appended last at the portal.
            lock (app.Portal.State.Sync) Assert.Equal("3900", (string)app.Portal.State.Customer(Driver.Customer).Supplies[1].Readings.Last()["SEGNANTE"]);

            // Tapping the first row of the earlier list page opens the detail of today's reading.
            page.FindByName<ListView>("ListView").NotifyRowTapped(0, null);
            var detail = app.Wait<SelfReadingDetailPage>();
            Assert.Equal(new[] { today, "3900", Pdr }, new[] { "Date", "Segnante", "ID" }.Select(n => detail.FindByName<Label>(n).Text));
        }

        [Fact]
        public void SelfReadings_ElectricityWithItsFlag_BandsAndDateStoredListedAndDetailed()
        {
            // The SelfReadingEEEnabled flag allows readings for the POD, with a date picker and
            // three band fields.
            using var app = Start(("SelfReadingEEEnabled", true));
            var page = Supply<SelfReadingsPage, SelfReadingSelected>(app, "Autoletture", Pod);
            Rows<SelfReadingItem>(app, page, 5);
            Open<NewSelfReadingPage>(app, "AGGIUNGI");
            app.Named<DatePicker>("Date").Date = new DateTime(2026, 11, 30);
            app.Fill("F1", "9300");
            app.Fill("F2", "5650");
            app.Fill("F3", "7390");
            app.Tap("SALVA");
            Assert.Equal("Autolettura del 30/11/2026 registrata correttamente", app.WaitAlert().Message);
            var rows = Rows<SelfReadingItem>(app, app.Wait<SelfReadingSelected>(), 6);
            // The new electricity reading, dated 30/11/2026, lists first.
            Assert.Equal(("EM-4471203", "30/11/2026"), (rows[0].Number, rows[0].Date));

            page.FindByName<ListView>("ListView").NotifyRowTapped(0, null);
            var detail = app.Wait<SelfReadingDetailPage>();
            Assert.Equal(new[] { "30/11/2026", "9300", "5650", "7390" }, new[] { "Date", "F1", "F2", "F3" }.Select(n => detail.FindByName<Label>(n).Text));
        }

        [Fact]
        public void Consumption_ChartHasOneEntryAMonth_WithUnitAndSupplyColour_NewDatesReload()
        {
            using var app = Start();
            var page = Supply<ConsumptionsPage, ConsumptionSelectedPage>(app, "Consumi", Pod);
            // One entry per month, labelled MM/yy, from 04/26 (DateFrom 01/04/2026) through 11/26.
            var entries = Entries(app, page, "11/26");
            Assert.Equal(new[] { "04/26", "05/26", "06/26", "07/26", "08/26", "09/26", "10/26", "11/26" }, entries.Select(e => e.Label));
            // A value label is the number plus the unit; 186.5 + " kWh" is formatted in the
            // current culture, so the decimal separator follows it.
            Assert.Equal((192f, "192 kWh", 186.5 + " kWh"), (entries[0].Value, entries[0].ValueLabel, entries[1].ValueLabel));
            // Every entry takes the colour of the supply's kind.
            Assert.All(entries, e => Assert.Equal(SKColor.Parse("#FFC80A"), e.Color));
            Assert.Equal(new DateTime(2026, 4, 1), Span(page).From);

            // From 01/12/2025 the chart starts at 12/25 and holds eight entries, ending at 07/26
            // though DateTo is unchanged.
            Pick(page.FindByName<DatePicker>("DateFrom"), new DateTime(2025, 12, 1));
            entries = Entries(app, page, "07/26");
            Assert.Equal(("12/25", 8), (entries[0].Label, entries.Count));
            // Up to June the peak is 253 kWh (12/25), below the 277 of 07/26: the scale shrinks with it.
            Pick(page.FindByName<DatePicker>("DateTo"), new DateTime(2026, 6, 1));
            Entries(app, page, "06/26");
            // The scale's MaxValue is twice the highest entry: 2 × 253 = 506.
            Assert.Equal(2 * 253f, page.FindByName<Microcharts.Forms.ChartView>("Chart").Chart.MaxValue);

            app.TapImage("LeftArrow.png");
            app.Wait<ConsumptionsPage>();
            // The PDR chart uses Smc and the gas colour; its eighth entry, 11/26, is 102.
            app.Tap(Pdr);
            entries = Entries(app, app.Wait<ConsumptionSelectedPage>(), "11/26");
            Assert.Equal((102f, "102 Smc"), (entries[7].Value, entries[7].ValueLabel));
            Assert.All(entries, e => Assert.Equal(SKColor.Parse("#4DB9CD"), e.Color));
        }

        // Starts the app with the given App.xaml resources set, signs in, and waits until MainPage has the portal's list size and badge.
        static Driver Start(params (string Key, bool Value)[] resources)
        {
            var app = new Driver();
            // Set before signing in, so every page built afterwards reads these values.
            foreach (var (key, value) in resources)
                app.Host.App.Resources[key] = value;
            app.SignIn();
            var main = app.Wait<MainPage>();
            Assert.True(app.Host.RunUntil(() => main.FindByName<HomePageButton>("BtnNotifiche").BadgeOpacity == 1));
            return app;
        }

        /// <summary>
        /// Taps the visible text and waits up to the default 15 seconds for a page of type T.
        /// </summary>
        static T Open<T>(Driver app, string text) where T : Page
        {
            app.Tap(text);
            return app.Wait<T>();
        }

        // From a MainPage tile to the supplies' list, then to the page of one supply.
        static TPage Supply<TList, TPage>(Driver app, string tile, string supply) where TList : Page where TPage : Page
        {
            // Waits for this customer's two supply rows, since the supply's text can only be
            // tapped once its row exists.
            Rows<GenericItem>(app, Open<TList>(app, tile), 2);
            app.Tap(supply);
            return app.Wait<TPage>();
        }

        /// <summary>
        /// shown is what the POD field must hold on opening: null the first time, the last search
        /// text after that.
        /// </summary>
        static void Search(Driver app, string pod, string address, string shown = null)
        {
            app.Tap("CERCA");
            Assert.Equal(shown, app.Wait<SearchPopup>().FindByName<Entry>("TextPod").Text);
            app.Fill("TextPod", pod);
            app.Fill("TextIndirizzo", address);
            app.Tap("Cerca");
            app.Wait<ContractsPage>();
        }

        static List<T> Rows<T>(Driver app, Page page, int count) where T : View
        {
            var list = page.FindByName<ListView>("ListView");
            // Waits for exactly count rows; the message reports how many there were.
            Assert.True(app.Host.RunUntil(() => list.TemplatedItems.Count == count), $"{list.TemplatedItems.Count} rows, expected {count}");
            return list.TemplatedItems.OfType<ViewCell>().Select(c => (T)c.View).ToList();
        }

        static HashSet<string> Texts(Driver app) => app.Texts().ToHashSet();

        /// <summary>
        /// Driver.All skips hidden elements, so only rows a user can see are counted.
        /// </summary>
        static List<string> Ids(Page page) => Driver.All(page.FindByName<ListView>("ListView")).OfType<GenericItem>().Select(r => r.ID).ToList();

        /// <summary>
        /// Single fails unless the row shows exactly one visible button.
        /// </summary>
        static Button RowButton(View row) => Driver.All(row).OfType<Button>().Single();

        static (DateTime From, DateTime To) Span(Page page) => (page.FindByName<DatePicker>("DateFrom").Date, page.FindByName<DatePicker>("DateTo").Date);

        static List<Microcharts.Entry> Entries(Driver app, Page page, string last)
        {
            var chart = page.FindByName<Microcharts.Forms.ChartView>("Chart");
            // Chart stays null until data arrives; the failure message lists the labels seen so
            // far.
            Assert.True(app.Host.RunUntil(() => chart.Chart?.Entries.LastOrDefault()?.Label == last), "chart: " + string.Join(" ", chart.Chart?.Entries.Select(e => e.Label) ?? new string[0]));
            return chart.Chart.Entries.ToList();
        }

        /// <summary>
        /// Null for any source that is not a file.
        /// </summary>
        static string File(ImageSource source) => (source as FileImageSource)?.File;

        // As a user picks a date: the picker takes focus, its date changes, it loses focus.
        static void Pick(DatePicker picker, DateTime date)
        {
            ((IVisualElementController)picker).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            picker.Date = date;
            ((IVisualElementController)picker).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        // The bottom-bar button over the given image.
        static void Bottom(Driver app, string image) =>
            Driver.Click(Driver.All(app.Page).OfType<Grid>().Single(g => g.Children.OfType<Image>().Any(i => File(i.Source) == image)).Children.OfType<Button>().Single());

        // The tap saves the bill as <id>.pdf in the cache folder and opens it through the device, complete
        // when opened: the bytes the portal serves, ending in %%EOF.
        static void Downloads(Driver app, string id, Action tap)
        {
            // The file is read the moment it is opened, so it must be complete then; an
            // IOException leaves empty bytes so the final comparison fails instead of throwing.
            byte[] opened = null;
            EventHandler<string> read = (s, file) => { try { opened = System.IO.File.ReadAllBytes(file); } catch (IOException) { opened = new byte[0]; } };
            Launcher.Opened += read;
            try
            {
                // Counted before the tap so only a newly opened file passes.
                var count = Launcher.OpenedFiles.Count;
                tap();
                Assert.True(app.Host.RunUntil(() => Launcher.OpenedFiles.Count > count), "nothing opened; " + string.Join(" ", app.Host.Alerts));
                Assert.Equal(Path.Combine(FileSystem.CacheDirectory, id + ".pdf"), Launcher.OpenedFiles.Last());
            }
            finally { Launcher.Opened -= read; }

            string token;
            // Only one session is live, and its token is read under the lock.
            lock (app.Portal.State.Sync) token = app.Portal.State.Sessions.Single(s => !s.Ended).Token;
            using var http = new HttpClient();
            // Requests the same document straight from the portal's file endpoint with the live
            // session's token.
            var body = $"{{\"method\":\"getPDFDocumento\",\"token\":\"{token}\",\"ID_DOCUMENTO\":\"{id}\"}}";
            var served = http.PostAsync(app.Portal.Url + PortalStub.Portal.FilePath, new StringContent(body, Encoding.UTF8, "application/json")).Result.Content.ReadAsByteArrayAsync().Result;
            // Latin1 maps each byte to one character, so the binary PDF can be checked for its
            // final "%%EOF" line.
            Assert.EndsWith("%%EOF\n", Encoding.Latin1.GetString(served));
            // The bytes opened must equal those the portal serves.
            Assert.Equal(served, opened);
        }
    }
}
