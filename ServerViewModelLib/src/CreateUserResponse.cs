/*
 * Declares a response class with no members, so it carries no data.
 */
namespace ServerViewModelLib
{
    public class CreateUserResponse
    {
    }
}
