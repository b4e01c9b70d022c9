/*
 * Declares a callback that receives the library instance and returns a bool.
 */
namespace MileFen
{
	public delegate bool FeedDayInfoDelegate(MileFen Lib);
}
