using model = serverModelLib.Model;
using modelEnums = serverModelLib.Model.Enumerations;

using serverModelLib.Model;
using serverModelLib.Model.Enumerations;

namespace ServerViewModelLib
{
    /// <summary>
    /// Carries the storage tree item that the finishing action applies to.
    /// </summary>
    public class FinishActionRequest
    {
        public StorageTreeViewItem SelectedItem { get; set; }
    }
}
