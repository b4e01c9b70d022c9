/*
 * Serial parity settings: none is 0, odd 1, even 2.
 */
namespace pclibCS.External
{
    public enum ELibwrapParity
    {
        PARITY_NO,
        PARITY_ODD,
        PARITY_EVEN,
    }
}
