/*
 * Holds the outcome of an import for a report view. The total record count is stored as given, and
 * the items passed in are treated as the failed records, so their count becomes the failed count.
 */
using System.Collections.Generic;
using SharedStrings;
using serverModelLib.Model;
using AppLib;

namespace ServerViewModelLib
{
    public class ImportReportViewModel : ViewModelBase
    {
        #region Private Fields
        private List<ImportItem> _items;
        #endregion

        #region Constructor
        public ImportReportViewModel(IEnumerable<ImportItem> source, int numberOfAllRecords)
        {
            _items = new List<ImportItem>();
            // The items are copied into a new list, so later changes to the source sequence do not
            // show up in Items.
            _items.AddRange(source);
            NumberOfAllRecords = numberOfAllRecords;
            // This is set once here, so adding to Items later does not update it.
            NumberOfFailedRecords = _items.Count;
        }
        #endregion

        #region Public Properties

        public int NumberOfAllRecords { get; set; }
        public int NumberOfFailedRecords { get; set; }
        public List<ImportItem> Items
        {
            get
            {
                return _items;
            }
        }
        #endregion        

    }
}
