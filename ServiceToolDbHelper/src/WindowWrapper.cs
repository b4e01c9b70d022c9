/*
 * Wraps a raw window handle as an IWin32Window so it can be passed as the owner of a message box.
 */
namespace ServiceToolDbHelper
{
    using System;
    using System.Windows.Forms;

    public class WindowWrapper : IWin32Window
    {
        private IntPtr _hwnd;

        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle
        {
            get
            {
                return _hwnd;
            }
        }
    }
}
