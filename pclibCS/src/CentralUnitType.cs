/*
 * Defines an enum whose two members carry the explicit integer values 0 and 1.
 */
using SharedStrings;

namespace pclibCS
{
    public enum CentralUnitType
    {
        Lift8 = 0,
        LIftIP = 1,
    }
}
