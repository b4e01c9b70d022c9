using System.Collections.Generic;

namespace CentralModelLib.Model
{
    /// <summary>
    /// The unit's settings: the options of one settings schema, named by its version and CRC.
    /// </summary>
    public class Configuration
    {
        public Configuration()
        {
            Options = new List<ConfigurationItem>();
        }

        public List<ConfigurationItem> Options { get; set; }

        /// <summary>
        /// Schema version, such as "1.5.0".
        /// </summary>
        public string Version { get; set; }

        public uint Crc { get; set; }

        /// <summary>
        /// The parts of Version: "1.5.0" gives "1", "5", "0".
        /// </summary>
        public string[] VersionInt
        {
            get { return Version.Split('.'); }
        }
    }
}
