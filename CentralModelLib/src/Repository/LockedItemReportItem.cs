/*
 * Plain data row carrying a code alongside two untyped values, Value and LockedValue.
 */
using CentralModelLib.Model;
namespace CentralModelLib.Repository
{
    public class LockedItemReportItem
    {
        public string Code { get; set; }
        public object Value { get; set; }
        public object LockedValue { get; set; }
    }
}
