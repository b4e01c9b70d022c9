/*
 * Pairs a clip message type with the lift it carries.
 */
using serverModelLib.Model;

namespace ServerViewModelLib
{
	public class ClipRequest
	{
		public ClipMessageType Message { get; set; }
		public Lift Data { get; set; }
	}
}
