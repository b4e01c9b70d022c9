using System;
using System.Diagnostics;
using System.Threading;

namespace Restarter
{
    /// <summary>
    /// Restarter.exe &lt;pid&gt; "&lt;program&gt;": waits for that process to end, then starts the program again.
    /// Communicator, ServisMan and ServiceToolIP start it to come back up in a newly chosen language.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            try
            {
                // Polled: Mono's WaitForExit returns at once for a process it did not start.
                var process = Process.GetProcessById(int.Parse(args[0]));
                while (!process.HasExited)
                {
                    Thread.Sleep(200);
                }
            }
            catch (ArgumentException)
            {
                // The process has already ended.
            }
            Process.Start(args[1]);
        }
    }
}
