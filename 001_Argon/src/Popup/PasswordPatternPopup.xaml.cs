/*
 * Popup page whose constructor fills in the special-character requirement text after loading its
 * XAML layout.
 */
using Rg.Plugins.Popup.Pages;

namespace Argon.Popup
{
    public partial class PasswordPatternPopup : PopupPage
    {
        public PasswordPatternPopup()
        {   
            InitializeComponent();
            // This must follow InitializeComponent, which creates the SpecialCharacters element.
            SpecialCharacters.Text = 
                "Almeno un carattere speciale tra i seguenti: '~!@#$%^&*()_-+={}|:\"\"<>,.-?/";
        }
    }
}
