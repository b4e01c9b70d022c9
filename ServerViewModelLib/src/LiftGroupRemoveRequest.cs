/*
 * Carries a single LiftGroup in its settable Message property.
 */
namespace ServerViewModelLib
{
	public class LiftGroupRemoveRequest
	{
    public LiftGroup Message { get; set; }
  }
}
