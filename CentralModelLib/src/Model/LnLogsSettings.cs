using System.Linq;
using System.Windows.Media;
using System.Xml.Serialization;
using pclibCS.External;

namespace CentralModelLib.Model
{
    /// <summary>
    /// How the log view shows the unit's log: which levels and groups, in which colours, and how
    /// often it reloads. Colours are saved as "#AARRGGBB" text.
    /// </summary>
    public class LnLogsSettings
    {
        public static Color _defaultBackColor { get { return Colors.White; } }

        public LnLogsSettings()
        {
            UseColors = true;
            ShowTimeStamps = true;
            ShowLevels = true;
            ShowGroups = true;
            DefaultTextColor = "#FF000000";
            TextSize = 12;
            TimestampFormat = TimestampFormat.ShortTime;
            CustomFormat = "HH:mm:ss";
            AutoscrollLogs = true;
            TimerRefreshRate = 60000;
            // One entry a level, in level order, as the view indexes them by level.
            var backColors = new[] { "#FFFFFFFF", "#FFFFFFFF", "#FFFFFF00", "#FFFFA500", "#FFFF0000" };
            LevelIds = Enumerable.Range(0, (int)ELnLogLevel.LN_LOG_LEVEL_MAX)
                .Select(i => new LevelItem { Level = ((ELnLogLevel)i).ToString().Replace("LN_LOG_LEVEL_", ""), Show = true, BackColorString = backColors[i] })
                .ToArray();
            GroupIds = new GroupIdItem[0];
            _groupStrings = new string[0];
        }

        public bool UseColors { get; set; }
        public bool ShowTimeStamps { get; set; }
        public bool ShowLevels { get; set; }
        public bool ShowGroups { get; set; }
        public string DefaultTextColor { get; set; }
        public int TextSize { get; set; }
        public TimestampFormat TimestampFormat { get; set; }
        public string CustomFormat { get; set; }
        public bool AutoscrollLogs { get; set; }

        /// <summary>
        /// Reload interval in milliseconds.
        /// </summary>
        public double TimerRefreshRate { get; set; }

        public LevelItem[] LevelIds { get; set; }
        public GroupIdItem[] GroupIds { get; set; }

        /// <summary>
        /// Names of the log groups, by group id, from the log format strings.
        /// </summary>
        [XmlIgnore]
        public string[] _groupStrings;

        public static string SerializeColor(Color color)
        {
            return color.ToString();
        }

        public static Color DeserializeColor(string color)
        {
            return (Color)ColorConverter.ConvertFromString(color);
        }
    }
}
