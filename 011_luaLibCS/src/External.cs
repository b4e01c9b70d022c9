using System;
using System.Runtime.InteropServices;
using System.Text;
namespace luaLibCS {
  /// <summary>
  /// Managed entry point over the native compiler; callers see a bool and a message string rather
  /// than the native return code.
  /// </summary>
  public static class External {
    public enum ELnRet {
 	   LN_RET_OK,
 	   LN_RET_ERR,
 	   LN_RET_NO_MEM,
 	   LN_RET_INVAL,
 	   LN_RET_NAVAIL,
 	   LN_RET_EOF,
 	   LN_RET_INPROGRESS,
 	   LN_RET_CRC_FAILED,
 	   LN_RET_TIMEOUT,
 	   LN_RET_ERR_ACCEPT,
 	   LN_RET_ERR_READ,
 	   LN_RET_ERR_CONNECT,
 	   LN_RET_ERR_QUEUE_FULL,
 	   LN_RET_ERR_DECODING,
    }

    public static bool Compile(string xmlFileName, 
      string outputFileName, ref string errString, int errLen) {
      IntPtr bufPtr = IntPtr.Zero;
      // errLen must be positive; AllocHGlobal throws for a negative size.
      bufPtr = Marshal.AllocHGlobal(errLen);
      int i = 0;
      // Zero-filling means an untouched buffer reads back as an empty message.
      for (i = 0; i < errLen; i++) {
        Marshal.WriteByte(bufPtr, i, 0);
      }
      ELnRet ret = EntryPoints.Compile(xmlFileName, outputFileName, bufPtr, errLen);
      StringBuilder sb = new StringBuilder();
      for (i = 0; i < errLen; i++) {
        // Each byte becomes one char, so only single-byte text survives; reading stops at the
        // first zero or after errLen bytes.
        char c = (char)Marshal.ReadByte(bufPtr, i);
        if (c == 0) {
          break;
        }
        sb.Append(c);
      }
      // Freed only on the normal path; an exception above leaks the buffer.
      Marshal.FreeHGlobal(bufPtr);
      errString = sb.ToString();
      return ret == ELnRet.LN_RET_OK;
    }


    private static class EntryPoints {

      public const string _dllName = "lua_lib.dll";

      [DllImport(_dllName, 
        EntryPoint="lua_lib_compile", 
        CallingConvention = CallingConvention.Cdecl
      )]
      public static extern ELnRet Compile( 
        [MarshalAs(UnmanagedType.LPStr)] string xml_def_filename, 
        [MarshalAs(UnmanagedType.LPStr)] string output_filename,
        IntPtr errbuf, int errbuf_size
      );
      
    }
    
  }
}
