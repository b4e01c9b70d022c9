/*
 * Names the two transports a connection can use, TCP or USB.
 */
namespace pclibCS.Connect
{
    public enum LnConnectType
    {
        Tcp,
        Usb
    }
}
