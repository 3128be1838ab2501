/*
 * Shows one supply point's consumption history as a line chart, choosing the electricity or gas
 * data model from the record's TP_Punto value. The constructor stores the supply id and kind, and
 * OnAppearing fetches the full history with no date bounds. Either date picker losing focus
 * refetches the range between both pickers. Each fetch replaces the shared result field and then
 * calls LoadData, which rebuilds the chart, sets the axis peak and label size, and moves both
 * pickers to the first and last plotted period. Type decides both which REST call is made and
 * which output type LoadData casts result to, so the two must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlideOverKit;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microcharts;
using SkiaSharp;
using Argon.Models;
using Argon.SlideUpMenu;
using Argon.Utils;

namespace Argon.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumptionSelectedPage : MenuContainerPage
    {
        /// <summary>
        /// Supply id passed to every consumption request; Type chooses between the electricity and
        /// gas branches throughout the page.
        /// </summary>
        private int IDFornitura;
        private string Type;
        /// <summary>
        /// Holds the latest response, typed as either the electricity or the gas output model;
        /// LoadData casts it according to Type.
        /// </summary>
        private Object result;
        private float maxValue;
        private LineChart chart;
        private Color lightColor;
        private Color gasColor;

        public ConsumptionSelectedPage(Models.FornitureModel.Output.Record record)
        {
            InitializeComponent();

            // If reading the record throws, an alert is shown and the rest of the constructor is
            // skipped, so no menu, icon or chart is set up.
            try
            {
                IDFornitura = record.IdFornitura;
                Type = record.TP_Punto;

                PageTitle.Text = record.POD;
            }
            catch (Exception)
            {
                DisplayAlert("Error", "There's something wrong with the data, please contact support team", "Ok");
                return;
            }

            IconType.Source = Type == Constants.TipoFornitura.LUCE ? "IconLight.png" : "IconGas.png";

            // Starts result as an empty output object of the type that LoadData will later cast it
            // to.
            if (Type == Constants.TipoFornitura.LUCE)
            {
                result = new Models.ConsumiFornituraEEModel.Output();
            }
            else
            {
                result = new Models.ConsumiFornituraGASModel.Output();
            }


            SlideMenu = new UserPanelMenuView();

            TopBar.MenuCommand = new Command(() =>
            {
                ShowMenu();
            });

            InitChart();
        }

        /// <summary>
        /// Runs on every appearance, so any range chosen earlier is replaced by an unbounded fetch
        /// and a full load.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            Utilities.ShowLoader();

            if (Type == Constants.TipoFornitura.LUCE)
            {
                result = await App.restManager.getConsumiFornituraEE(IDFornitura, null, null);
            }
            else
            {
                result = await App.restManager.getConsumiFornituraGAS(IDFornitura, null, null);
            }


            LoadData(false);

            Utilities.HideLoader();
        }

        /// <summary>
        /// partial is true after a picker-driven fetch and false after OnAppearing's unbounded
        /// fetch; it decides which end of the record list gets plotted.
        /// </summary>
        private void LoadData(Boolean partial)
        {
            var entriesEE = new List<Microcharts.Entry>();
            var entriesGAS = new List<Microcharts.Entry>();
            // Builds a new chart on every load, so settings from an earlier load, such as
            // MaxValue, don't carry over.
            InitChart();
            maxValue = 0;

            if (Type == Constants.TipoFornitura.LUCE)
            {
                var source = (Models.ConsumiFornituraEEModel.Output)result;
                // With no data the chart is given an empty entry list and the date pickers keep
                // their current values.
                if (source == null || source.Records == null || source.Count == 0)
                {
                    chart.Entries = entriesEE;
                    Chart.Chart = chart;
                    return;
                }

                // Both loads keep at most ItemsGraph records in their original order. With 20
                // records and a limit of 12, a full load keeps records 9 to 20 (the latest) and a
                // partial load keeps records 1 to 12.
                var records = partial ? source.Records.Take(Constants.ItemsGraph).ToList() : source.Records.AsEnumerable().Reverse().Take(Constants.ItemsGraph).Reverse().ToList();
                foreach (var consumo in records)
                {
                    if (consumo.ConsumoF0 > maxValue)
                    {
                        maxValue = (float)consumo.ConsumoF0;
                    }
                    var entry = new Microcharts.Entry((float)consumo.ConsumoF0)
                    {
                        Label = ConvertToMonthYear(consumo.Periodo),
                        ValueLabel = consumo.ConsumoF0.ToString() + " " + consumo.UDMConsumo,
                        Color = SKColor.Parse(Utilities.GetHexString(lightColor))

                    };
                    // Electricity entries go into entriesGAS as well, because that list is the one
                    // assigned to the chart after both branches.
                    entriesGAS.Add(entry);
                }

                // records holds at least one item here, so First and Last cannot throw. Periodo
                // must match DatePickerConsumptionFormat, or ParseExact throws.
                var first = records.First();
                var last = records.Last();
                DateFrom.Date = DateTime.ParseExact(first.Periodo, Constants.DatePickerConsumptionFormat, System.Globalization.CultureInfo.InvariantCulture);
                DateTo.Date = DateTime.ParseExact(last.Periodo, Constants.DatePickerConsumptionFormat, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                var source = (Models.ConsumiFornituraGASModel.Output)result;
                if (source == null || source.Records == null || source.Count == 0)
                {
                    chart.Entries = entriesGAS;
                    Chart.Chart = chart;
                    return;
                }

                var records = partial ? source.Records.Take(Constants.ItemsGraph).ToList() : source.Records.AsEnumerable().Reverse().Take(Constants.ItemsGraph).Reverse().ToList();
                foreach (var consumo in records)
                {
                    if (consumo.ConsumoTotale > maxValue)
                    {
                        maxValue = (float)consumo.ConsumoTotale;
                    }
                    var entry = new Microcharts.Entry((float)consumo.ConsumoTotale)
                    {
                        Label = ConvertToMonthYear(consumo.Periodo),
                        ValueLabel = consumo.ConsumoTotale.ToString() + " " + consumo.UDMConsumo,
                        Color = SKColor.Parse(Utilities.GetHexString(gasColor))
                    };
                    entriesGAS.Add(entry);
                }

                var first = records.First();
                var last = records.Last();
                DateFrom.Date = DateTime.ParseExact(first.Periodo, Constants.DatePickerConsumptionFormat, System.Globalization.CultureInfo.InvariantCulture);
                DateTo.Date = DateTime.ParseExact(last.Periodo, Constants.DatePickerConsumptionFormat, System.Globalization.CultureInfo.InvariantCulture);
            }

            chart.Entries = entriesGAS;
            // Doubling the axis maximum keeps the highest point at half the chart height, so a
            // peak of 150 sets the axis to 300.
            chart.MaxValue = maxValue * 2;


            float fontsize = 30f;
            try
            {
                // On iOS the 30-point default is scaled. Elsewhere a smaller base size is scaled
                // instead: 14 for up to 3 entries, 10 for 4 to 6, and 9 for more than 6.
                if (Xamarin.Essentials.DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    fontsize = DependencyService.Get<Dependency.IScaleSize>().GetScaledSize(fontsize);
                }
                else
                {
                    var size = 14;
                    if (entriesGAS != null)
                    {
                        if (entriesGAS.Count > 6)
                        {
                            size = 9;
                        }
                        else if (entriesGAS.Count > 3)
                        {
                            size = 10;
                        }
                    }
                    fontsize = DependencyService.Get<Dependency.IScaleSize>().GetScaledSize(size);
                }
            }
            catch (Exception)
            {
                fontsize = 30f;
            }
            chart.LabelTextSize = fontsize;

            Chart.Chart = chart;
        }

        private string ConvertToMonth(string input)
        {
            var myDate = DateTime.ParseExact(input, "MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            return myDate.ToString("MMM", System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Reads MM/yyyy and writes MM/yy, so the month stays as two digits and only the last two
        /// digits of the year are kept.
        /// </summary>
        private string ConvertToMonthYear(string input)
        {
            var myDate = DateTime.ParseExact(input, "MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            return myDate.ToString("MM/yy", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Fires when the from-picker loses focus and queries from that picker's date to the
        /// current to-picker date. LoadData(true) then plots the earliest ItemsGraph records of the
        /// response.
        /// </summary>
        async void Handle_DateFromSelected(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            Utilities.ShowLoader();
            var dateFrom = ((Custom.BorderlessDatePicker)sender).Date.ToString(Constants.DatePickerFormat);
            var dateTo = DateTo.Date.ToString(Constants.DatePickerFormat);

            if (Type == Constants.TipoFornitura.LUCE)
            {
                result = await App.restManager.getConsumiFornituraEE(IDFornitura, dateFrom, dateTo);
            }
            else
            {
                result = await App.restManager.getConsumiFornituraGAS(IDFornitura, dateFrom, dateTo);
            }

            LoadData(true);
            Utilities.HideLoader();
        }

        /// <summary>
        /// Mirror of the from-picker handler: the to-date comes from the picker that lost focus and
        /// the from-date from DateFrom.
        /// </summary>
        async void Handle_DateToSelected(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            Utilities.ShowLoader();
            var dp = (Custom.BorderlessDatePicker)sender;
            var dateFrom = DateFrom.Date.ToString(Constants.DatePickerFormat);
            var dateTo = dp.Date.ToString(Constants.DatePickerFormat);

            if (Type == Constants.TipoFornitura.LUCE)
            {
                result = await App.restManager.getConsumiFornituraEE(IDFornitura, dateFrom, dateTo);
            }
            else
            {
                result = await App.restManager.getConsumiFornituraGAS(IDFornitura, dateFrom, dateTo);
            }

            LoadData(true);
            Utilities.HideLoader();

        }

        /// <summary>
        /// Colors are read from application resources on each call, so both LightGraphColor and
        /// GasGraphColor must exist there as Color values before the first call in the constructor.
        /// </summary>
        private void InitChart()
        {
            chart = new LineChart()
            {
                LineAreaAlpha = 0,
                LineMode = LineMode.Straight,
                LineSize = 5,
                PointSize = 20,
                LabelTextSize = 20,
                BackgroundColor = SKColors.Transparent
            };

            lightColor = (Color)Xamarin.Forms.Application.Current.Resources["LightGraphColor"];
            gasColor = (Color)Xamarin.Forms.Application.Current.Resources["GasGraphColor"];
        }

    }
}
