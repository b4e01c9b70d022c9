/*
 * Reads four version strings from a native library. Each property calls one exported cdecl
 * function and copies the null-terminated ANSI string at the returned pointer into a managed
 * string. Nothing is cached, so each read calls the native code again.
 */
using System;
using System.Runtime.InteropServices;

namespace L8Version
{
    public static class L8Version
    {

        /// <summary>
        /// The DLL is loaded on the first call, so a missing file or entry point throws then, not
        /// when the class loads.
        /// </summary>
        [DllImport("version_getter.dll", EntryPoint = "get_user_version", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetVersionUser();

        [DllImport("version_getter.dll", EntryPoint = "get_version5", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetVersion5();

        [DllImport("version_getter.dll", EntryPoint = "get_version4", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetVersion4();

        [DllImport("version_getter.dll", EntryPoint = "get_product_devel", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetProductDevelVersion();


        public static string Version4
        {
            get
            {
                IntPtr ptr = GetVersion4();
                // A zero pointer yields null rather than an empty string.
                return Marshal.PtrToStringAnsi(ptr);
            }
        }


        public static string Version5
        {
            get
            {
                IntPtr ptr = GetVersion5();
                return Marshal.PtrToStringAnsi(ptr);
            }
        }

        public static string VersionUser
        {
            get
            {
                IntPtr ptr = GetVersionUser();
                return Marshal.PtrToStringAnsi(ptr);
            }
        }

        public static string VersionProductDevel
        {
            get
            {
                IntPtr ptr = GetProductDevelVersion();
                // This uses the same copy as Version4, so a zero pointer gives null here too.
                return Marshal.PtrToStringAnsi(ptr);
            }
        }
    }
}
