/*
 * Carries the storage tree item that is selected when an action finishes.
 */
using model = serverModelLib.Model;

using serverModelLib.Model;

namespace ServerViewModelLib
{
    public class FinishActionRequest
    {
        public StorageTreeViewItem SelectedItem { get; set; }
    }
}
