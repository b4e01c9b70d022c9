/*
 * Carries a Role as the message of a role detail request.
 */
using model = serverModelLib.Model;
using serverModelLib.Model;

namespace ServerViewModelLib
{
    public class RoleDetailRequest
    {
        public Role Message { get; set; }
    }
}
