/*
 * Starts the executable named by the first argument unless the second argument is exactly "1", and
 * returns 1 only when no arguments are given. The started process is not awaited.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace UsbDriverSetup {
    class Program {
        static int Main(string[] args) {
            if (args.Length == 0) {
                Console.Error.WriteLine("Invalid arguments, expected:");
                Console.Error.WriteLine("1. path to dp-chooser.exe");
                Console.Error.WriteLine("2. if 1 then installation is skipped");
                return 1;
            }

            // Any second argument other than "1" falls through to the launch.
            if (args.Length > 1 && string.Equals(args[1], "1"))
            {
                Console.Error.WriteLine("driver installation will be skipped.");
                return 0;
            }

            // Exceptions from the check or the launch are discarded, so the exit code stays 0.
            try {
                if (File.Exists(args[0])) {
                    Process.Start(args[0]);
                }
            }
            catch {
            }

            return 0;
        }
    }
}
