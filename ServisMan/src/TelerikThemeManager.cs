/*
 * Sets Windows8Theme as the Telerik application theme when constructed.
 */
using Telerik.Windows.Controls;

namespace ServisMan
{
    public class TelerikThemeManager
    {
        public TelerikThemeManager()
        {
            Telerik.Windows.Controls.StyleManager.ApplicationTheme = new Windows8Theme();
        }
    }
}
