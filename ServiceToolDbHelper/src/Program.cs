/*
 * Command-line entry point that runs one DbHelper operation, chosen by the first argument, for the
 * product named by the second.
 */
using System;
using System.Collections.Generic;

namespace ServiceToolDbHelper
{
    public static class Program
    {
        
        public static void Main(string[] Args)
        {
            Console.WriteLine("DbHelper started.");
            if (Args.Length != 2)
            {
                Console.WriteLine("Invalid params");
                return;
            }
            var dbHelper = new DbHelper();
            dbHelper.ProductName = Args[1];

            // An unrecognised command does nothing yet still prints Success and exits with 0; only
            // a failed unpack exits with 1.
            if (Args[0] == "-create_dir")
            {
                dbHelper.CreateDirectories(); 
            }
            else if (Args[0] == "-unpack")
            {
                if ( !dbHelper.Unpack() )
                {
                    Environment.Exit(1);
                }
            }
            else if (Args[0] == "-remove")
            {
                dbHelper.Remove();
            }
            Console.WriteLine("Success");
            Environment.Exit(0);

        }

    }

}
