/*
 * Command-line entry point that checks the arguments and passes them to StatsHelper: "-install
 * <path> <flag>" writes the statistics configuration and "-uninstall <path>" removes it.
 */
using AppLib;
using System;

namespace ProductStatisticsHelper
{
	public static class Program
	{
		public static void Main(string[] Args)
		{
			Console.WriteLine("ProductStatisticsHelper started.");

			if (Args.Length == 0 || (Args[0] == "-install" && Args.Length != 3) || (Args[0] == "-uninstall" && Args.Length != 2))
			{
				Console.WriteLine("Invalid params");
				return;
			}

			StatsHelper helper = new StatsHelper();
			helper.AppDataPath = Args[1];

			if (Args[0] == "-install")
			{
				// Only the exact string "1" turns statistics on; any other value turns them off.
				helper.TurnOn = Args[2] == "1";
				helper.Install();
			}
			else if (Args[0] == "-uninstall")
			{
				helper.Uninstall();
			}

			Console.WriteLine("Success");

			Environment.Exit(0);
		}
	}
}
