/*
 * Fixed file locations in the program configuration directory; the I/O notifications play beep.wav
 * when that file exists.
 */
using AppLib.Settings;

namespace CentralViewModelLib
{
    public class Paths
    {
        public Paths()
        {

        }
        // Static path for beep
        public static readonly string beepPath = CommonSettings.ProgramConfigCompanyAndProductAndAppPath + @"\" + "beep.wav";
        public static readonly string beepNamePath = CommonSettings.ProgramConfigCompanyAndProductAndAppPath + @"\" + "beep_name.txt";
    }
}
