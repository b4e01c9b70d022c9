/*
 * Connection roles: serial COM 0, CLIENT 1, SERVER 2.
 */
namespace pclibCS.External
{
    public enum ELnDpConnectionType
    {
        COM,
        CLIENT,
        SERVER,
    }
}
