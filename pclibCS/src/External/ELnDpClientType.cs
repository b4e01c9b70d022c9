/*
 * Kinds of client, numbered from terminal 0 through communicator 3.
 */
namespace pclibCS.External
{
    public enum ELnDpClientType
    {
        terminal,
        user,
        lift,
        communicator
    }
}
