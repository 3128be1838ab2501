using Argon.Custom;
using Argon.Models.LocalBusinessModel;
using Argon.Models.LocalDROPModel;
using Argon.Models.LocalRelevanceEventModel;
using Argon.Utils;
using SlideOverKit;
using Forms9Patch;
using Microcharts;
using Microcharts.Forms;
using Rg.Plugins.Popup.Services;
using SkiaSharp;
using Xam.Plugin.TabView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Argon.Constants.RemoteQueryStrings;
using static Argon.Constants.Resources;
using static Argon.Constants.SystemConstants;

namespace Argon.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContractSelectedPage : MenuContainerPage
    {
    }
}
