/*
 * Holds one shared string constant, Password, in a static class.
 */
namespace serverModelLib
{
    public static class Consts
    {
        public const string Password = "PASSWORD_PLACEHOLDER";
    }
}
