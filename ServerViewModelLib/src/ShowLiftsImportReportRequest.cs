/*
 * Carries import items plus the total record count for an import report.
 */
using System.Collections.Generic;

namespace ServerViewModelLib {
    public class ShowLiftsImportReportRequest{
        public List<ImportItem> Data { get; set; }
        public int NumberOfAllRecords { get; set; }
    }
}
