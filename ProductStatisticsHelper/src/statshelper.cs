/*
 * Creates and deletes statistics configuration files in a folder under the machine-wide
 * application data folder. AppLib.ProductStatistics chooses the file names and writes their
 * contents. AppDataPath must be set before either call, and TurnOn must be set before Install.
 */
using System;
using System.IO;

namespace ProductStatisticsHelper
{
	public class StatsHelper
	{
		public bool TurnOn;
		public String AppDataPath;

		public StatsHelper()
		{
		}

		public void Uninstall()
		{
			// Any exception is swallowed, so a failed step skips the files after it and the caller
			// still prints Success.
			try
			{
				String Path = AppDataPath;

				String fileName = AppLib.ProductStatistics.GetConfigFilePath(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Path));

				// Each of the three files is deleted only if it exists, so files that are already
				// missing do not stop the loop.
				if (File.Exists(fileName))
					File.Delete(fileName);

				fileName = AppLib.ProductStatistics.GetConfigUrlFilePath(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Path));
				if (File.Exists(fileName))
					File.Delete(fileName);

				fileName = AppLib.ProductStatistics.GetStatsConfig(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Path));
				if (File.Exists(fileName))
					File.Delete(fileName);

			}
			catch
			{

			}
		}

		public void Install()
		{
			try
			{
				String Path = AppDataPath;
				Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Path);

				// The folder is created first so the two serialize calls have somewhere to write.
				if (!Directory.Exists(Path))
					Directory.CreateDirectory(Path);

				AppLib.ProductStatistics.SerializeConfig(Path, TurnOn);
				AppLib.ProductStatistics.SerializeServerUrl(Path);
			}
			catch
			{

			}
		}
	}
}
