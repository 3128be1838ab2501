/*
 * Defines a DatePicker subtype with no added members or behavior.
 */
using Xamarin.Forms;

namespace Argon.Custom
{
    public class BorderlessDatePicker : DatePicker
    {

    }
}
