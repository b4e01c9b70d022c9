/*
 * Holds a string code paired with a locked value of any type.
 */
namespace CentralModelLib.Model
{
    public class LockedItem
    {
        public string Code { get; set; }
        public object LockedValue { get; set; }
    }
}
