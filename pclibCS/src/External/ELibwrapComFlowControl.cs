/*
 * Serial flow control choices: none 0, XON/XOFF 1, RTS/CTS 2.
 */
namespace pclibCS.External
{
    public enum ELibwrapComFlowControl
    {
        FLOW_CONTROL_NONE,
        FLOW_CONTROL_XON_XOFF,
        FLOW_CONTROL_RTS_CTS,
    }
}
