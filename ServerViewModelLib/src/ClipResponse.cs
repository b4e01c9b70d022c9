/*
 * Pairs a clip message type with a lift telephone number and a lift group.
 */
using serverModelLib.Model;

namespace ServerViewModelLib
{
	public class ClipResponse
	{
		public ClipMessageType Message { get; set; }
		public LIFT_TEL_NUM Data { get; set; }
        public LIFT_GROUP Group { get; set; }

	}
}
