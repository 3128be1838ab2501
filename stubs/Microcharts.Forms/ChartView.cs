// Stand-in for the Microcharts.Forms library, which is not available here: only the members the app uses (the view holds the chart; with no SkiaSharp view, the host draws it).
using Xamarin.Forms;

namespace Microcharts.Forms
{
    public class ChartView : View
    {
        public static readonly BindableProperty ChartProperty = BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView));

        public Chart Chart { get => (Chart)GetValue(ChartProperty); set => SetValue(ChartProperty, value); }
    }
}
