/*
 * Wraps a single User as the payload of a create-user request.
 */
using serverModelLib.Model;

namespace ServerViewModelLib
{
	public class CreateUserRequest
	{
		public User User { get; set; }
	}
}
