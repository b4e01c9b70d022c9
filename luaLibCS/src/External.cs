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

    /// <summary>
    /// Size of the message buffer the two-script Compile gives the compiler.
    /// </summary>
    private const int ERR_LEN = 1024;

    /// <summary>
    /// Compiles the IO module settings and then the notification settings, each into its own output
    /// file. On failure errString gets the compiler's message when it gave one and is left as it was
    /// otherwise; on success it is left as it was.
    /// </summary>
    public static bool Compile(string ioXmlFileName, string ioOutputFileName,
      string notifXmlFileName, string notifOutputFileName, ref string errString) {
      string err = null;
      if (Compile(ioXmlFileName, ioOutputFileName, ref err, ERR_LEN)
        && Compile(notifXmlFileName, notifOutputFileName, ref err, ERR_LEN)) {
        return true;
      }
      if (!string.IsNullOrEmpty(err)) {
        errString = err;
      }
      return false;
    }

    /// <summary>
    /// The script version this compiler writes; a unit's scripts of a higher version are not
    /// supported.
    /// </summary>
    public static int GetScriptVersion() {
      return Generated.Defs.SCRIPT_VERSION;
    }

    /// <summary>
    /// Every notification the scripts know, with the script version that brought it in.
    /// </summary>
    public static NotifDef[] GetNotifications() {
      return Generated.Defs.Notifications;
    }

    /// <summary>
    /// One notification: its code (a Generated.Enums.NotificationType value), name and the script
    /// version that brought it in.
    /// </summary>
    public class NotifDef {
      public int code;
      public string name;
      public int version;

      public NotifDef(Generated.Enums.NotificationType type, int version) {
        this.code = (int)type;
        this.name = type.ToString();
        this.version = version;
      }
    }

    /// <summary>
    /// One behaviour (action) the scripts can run, with the script version that brought it in.
    /// </summary>
    public class ActionDef {
      public string name;
      public int version;

      public ActionDef(string name, int version) {
        this.name = name;
        this.version = version;
      }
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
