/*
 * Serial data bit counts 5 to 8, numbered 0 to 3 by order.
 */
namespace pclibCS.External
{
    public enum ELibwrapComDatabits
    {
        DATA_BITS_5,
        DATA_BITS_6,
        DATA_BITS_7,
        DATA_BITS_8,
    }
}
