/*
 * Holds one import record: its row number, its raw text and the error text attached to it.
 */
namespace ServerViewModelLib
{
    public class ImportItem
    {
        public 
        ImportItem(int row, string record, string error)
        {
            Row = row;
            Record = record;
            Error = error;
        }

        public int Row { get; set; }
        public string Record { get; set; }
        public string Error { get; set; }
    }
}
