/*
 * Creating an instance sets the Telerik Windows8 theme as the application-wide StyleManager theme.
 */
using Telerik.Windows.Controls;

namespace Communicator
{
    public class TelerikThemeManager
    {
        public TelerikThemeManager()
        {            

            StyleManager.ApplicationTheme = new Windows8Theme();
        }

    }
}
