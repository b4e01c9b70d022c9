using System.Windows.Media;
using System.Xml.Serialization;

namespace CentralModelLib.Model
{
    /// <summary>
    /// Log view setting of one log group: whether its records show and their text colour.
    /// </summary>
    public class GroupIdItem
    {
        public string Group { get; set; }
        public bool Show { get; set; }

        /// <summary>
        /// ForeColor as saved, in LnLogsSettings.SerializeColor form.
        /// </summary>
        public string ForeColorString { get; set; }

        [XmlIgnore]
        public Color ForeColor
        {
            get { return LnLogsSettings.DeserializeColor(ForeColorString); }
            set { ForeColorString = LnLogsSettings.SerializeColor(value); }
        }
    }
}
