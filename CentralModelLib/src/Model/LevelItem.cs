using System.Windows.Media;
using System.Xml.Serialization;

namespace CentralModelLib.Model
{
    /// <summary>
    /// Log view setting of one log level: whether its records show and their background colour.
    /// </summary>
    public class LevelItem
    {
        public string Level { get; set; }
        public bool Show { get; set; }

        /// <summary>
        /// BackColor as saved, in LnLogsSettings.SerializeColor form.
        /// </summary>
        public string BackColorString { get; set; }

        [XmlIgnore]
        public Color BackColor
        {
            get { return LnLogsSettings.DeserializeColor(BackColorString); }
            set { BackColorString = LnLogsSettings.SerializeColor(value); }
        }
    }
}
