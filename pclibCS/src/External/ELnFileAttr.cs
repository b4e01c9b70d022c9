using System;

namespace pclibCS.External
{
    /// <summary>
    /// Each member is one bit of ELnFileData.attr, the bit at its position in the list (bit 9 =
    /// directory), so members combine and test as flags; reordering them changes the bits.
    /// </summary>
    [Flags]
    public enum ELnFileAttr
    {
        LN_FILE_ATTR_ALL_X = 1 << 0,
        LN_FILE_ATTR_ALL_W = 1 << 1,
        LN_FILE_ATTR_ALL_R = 1 << 2,
        LN_FILE_ATTR_GROUP_X = 1 << 3,
        LN_FILE_ATTR_GROUP_W = 1 << 4,
        LN_FILE_ATTR_GROUP_R = 1 << 5,
        LN_FILE_ATTR_OWNER_X = 1 << 6,
        LN_FILE_ATTR_OWNER_W = 1 << 7,
        LN_FILE_ATTR_OWNER_R = 1 << 8,
        LN_FILE_ATTR_DIR = 1 << 9,
    }
}
