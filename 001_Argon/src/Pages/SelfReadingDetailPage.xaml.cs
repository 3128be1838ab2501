/*
 * Shows one self-reading for a supply point: the constructor fills the header labels from the
 * supply record, then picks the electricity or gas layout from the record's point type and copies
 * that reading's values into it. The caller's second argument must match that type.
 */
using System;

using Xamarin.Forms;

using static Argon.Models.FornitureModel.Output;
using Xamarin.Essentials;

namespace Argon.Pages
{
	public partial class SelfReadingDetailPage : ContentPage
	{
        	private Record record;
                string Type;
        	public SelfReadingDetailPage(Record record, object selfReading)
        	{
		        InitializeComponent();
                 // Only the reads from record are guarded, so a null record ends up in the catch
                 // block.
                 try
                    {
                        this.record = record;
                        Type = record.TP_Punto;
                        PageTitle.Text = record.POD;
                        ID.Text = record.POD;
                        Indirizzo.Text = record.IndirizzoFornitura;
                     }
		         catch (Exception e)
                     {
                        DisplayAlert("Error", "There's something wrong with the data, please contact support team", "Ok");
                        // Returning here leaves the reading labels empty and both layouts at their
                        // XAML visibility.
                        return;
                     }

                    // Every type other than LUCE is handled as gas.
                    if(Type == Constants.TipoFornitura.LUCE)
                    {
                         Layout_EE.IsVisible = true;
                         Layout_GAS.IsVisible = false;
                              // The cast to the electricity record sits outside the try, so a
                              // selfReading of another type throws here.
                              F1.Text = ((Models.AutolettureEEModel.Output.Record)selfReading).FasciaF1.ToString();
                              F2.Text = ((Models.AutolettureEEModel.Output.Record)selfReading).FasciaF2.ToString();
                              F3.Text = ((Models.AutolettureEEModel.Output.Record)selfReading).FasciaF3.ToString();
                              Date.Text = ((Models.AutolettureEEModel.Output.Record)selfReading).DataAutolettura;
                     }
                    else
                    {
                         Layout_EE.IsVisible = false;
                         Layout_GAS.IsVisible = true;
                              // Gas readings have one Segnante value instead of three bands.
                              Segnante.Text = ((Models.AutolettureGASModel.Output.Record)selfReading).Segnante.ToString();
                              Date.Text = ((Models.AutolettureGASModel.Output.Record)selfReading).DataAutolettura;
                      }
        	}
	}
}
