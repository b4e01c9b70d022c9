using System.IO;

namespace AppLib
{
    /// <summary>
    /// The product statistics files in a program's settings folder: the user's opt-in, the URL
    /// of the statistics server, and the state of the statistics gathered so far. The installer
    /// (ProductStatisticsHelper) writes the first two and removes all three.
    /// </summary>
    public static class ProductStatistics
    {
        /// <summary>
        /// Statistics server written by SerializeServerUrl.
        /// </summary>
        private const string ServerUrl = "http://localhost/statistics";

        public static string GetConfigFilePath(string folder)
        {
            return Path.Combine(folder, "ProductStatistics.config");
        }

        public static string GetConfigUrlFilePath(string folder)
        {
            return Path.Combine(folder, "ProductStatisticsUrl.config");
        }

        public static string GetStatsConfig(string folder)
        {
            return Path.Combine(folder, "ProductStatisticsState.config");
        }

        public static bool SerializeConfig(string folder, bool enabled)
        {
            return Serializer.Serialize<bool>(GetConfigFilePath(folder), enabled);
        }

        /// <summary>
        /// enabled is false when the opt-in file is missing or unreadable, and the result false.
        /// </summary>
        public static bool DeserializeConfig(string folder, out bool enabled)
        {
            enabled = false;
            return Serializer.Deserialize(GetConfigFilePath(folder), ref enabled);
        }

        public static bool SerializeServerUrl(string folder)
        {
            return Serializer.Serialize<string>(GetConfigUrlFilePath(folder), ServerUrl);
        }
    }
}
