/*
 * Declares an internal view model type that holds no state or behavior.
 */
using AppLib;

namespace ServerViewModelLib
{
    internal class IOModulesViewModel
    {
        public IOModulesViewModel()
        {
        }
    }
}
