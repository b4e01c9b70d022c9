/*
 * Two-valued flag where LN_FALSE is 0 and LN_TRUE is 1.
 */
namespace pclibCS.External
{
    public enum ELnBool
    {
        LN_FALSE,
        LN_TRUE,
    }
}
