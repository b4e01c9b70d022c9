using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace NLog.Core
{
    /// <summary>
    /// Class logger of pclibCS: an NLog logger named after the class that asks for it.
    /// </summary>
    public class Logger : NLog.Logger
    {
    }

    public static class LogManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Logger GetCurrentClassLogger()
        {
            return (Logger)NLog.LogManager.GetLogger(new StackFrame(1, false).GetMethod().DeclaringType.FullName, typeof(Logger));
        }
    }
}
