using System;
using System.Runtime.InteropServices;

namespace pclibCS.External
{
    /// <summary>
    /// What the data pointer of a list answer (FILE_LIST, CNF_GET_LIST, CNF_SAVE, CNF_NOTIFY)
    /// points to. C layout, natural alignment: { uint32 count; void* items; }, items being count
    /// elements back to back.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ELnListData
    {
        public UInt32 count;
        public IntPtr items;

        public static ELnListData Read(IntPtr data)
        {
            return (ELnListData)Marshal.PtrToStructure(data, typeof(ELnListData));
        }
    }
}
