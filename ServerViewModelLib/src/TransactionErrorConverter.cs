/*
 * Maps a transaction error number to localized text; for example, 5 looks up resource key
 * TranErrorString5.
 */
using System.Text;

namespace ServerViewModelLib
{
    public class TransactionErrorConverter
    {
        public static string GetErrorString(int errorNumber)
        {
            return SharedStrings.LocalizationResourceManager.Manager.GetString("TranErrorString" + errorNumber);
        }
    }
}
