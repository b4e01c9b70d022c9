using System;

namespace pclibCS.External
{
    /// <summary>
    /// Members take implicit values 0 to 9, so reordering them changes the stored numbers.
    /// </summary>
    [Flags]
    public enum ELnFileAttr
    {
        LN_FILE_ATTR_ALL_X,
        LN_FILE_ATTR_ALL_W,
        LN_FILE_ATTR_ALL_R,
        LN_FILE_ATTR_GROUP_X,
        LN_FILE_ATTR_GROUP_W,
        LN_FILE_ATTR_GROUP_R,
        LN_FILE_ATTR_OWNER_X,
        LN_FILE_ATTR_OWNER_W,
        LN_FILE_ATTR_OWNER_R,
        LN_FILE_ATTR_DIR,
    }
}
