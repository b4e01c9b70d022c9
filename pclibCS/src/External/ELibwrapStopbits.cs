/*
 * Serial stop bit counts; one stop bit is 0, two is 1.
 */
namespace pclibCS.External
{
    public enum ELibwrapStopbits
    {
        STOP_BITS_1,
        STOP_BITS_2,
    }
}
