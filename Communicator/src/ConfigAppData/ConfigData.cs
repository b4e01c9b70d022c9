/*
 * Holds the window, splitter, tray balloon and video window settings, with defaults set in the
 * constructor and public read-write properties that XML serialization can store and restore. The
 * splitter width is stored as a plain double, and MapSplitterWidth, marked XmlIgnore, converts it
 * to and from a GridLength.
 */
using System.Windows;
using System.Xml.Serialization;

namespace Communicator.ConfigAppData
{
    public class ConfigData
    {
        public ConfigData()
        {
            WindowHeight = 768;
            WindowWidth = 1024;

            // Centers the default 1024 by 768 window on the primary screen; a 1920 by 1080 screen
            // gives Left 1920/2-512 = 448 and Top 1080/2-384 = 156.
            WindowLeft = System.Windows.SystemParameters.PrimaryScreenWidth/2-512;
            WindowTop = System.Windows.SystemParameters.PrimaryScreenHeight/2-384;
            WindowState = System.Windows.WindowState.Normal;

            ShowBalloon = true;
            AlwaysOnTop = false;

            VideoWindowX = 10;
            VideoWindowY = 10;
            VideoWindowWidth = 800;
            VideoWindowHeight = 600;
        }

        public WindowState WindowState { get; set; }
        public double WindowTop{ get; set; }
        public double WindowLeft{ get; set; }
        public double WindowHeight{ get; set; }
        public double WindowWidth{ get; set; }

        public double MapSplitterWidthInDouble { get; set; }

        [XmlIgnore]
        public GridLength MapSplitterWidth
        {
            get
            {
                // Zero stands for Auto, so a stored width of exactly 0 also reads back as Auto.
                if(MapSplitterWidthInDouble != 0)
                    return new GridLength(MapSplitterWidthInDouble);
                else
                    return GridLength.Auto;
            }
            set
            {
                // Auto is stored as 0 so that it returns as Auto.
                MapSplitterWidthInDouble = value.IsAuto ? 0 : value.Value;
            }
        }

        public bool ShowBalloon { get; set; }
        public bool AlwaysOnTop { get; set; }

        public int VideoWindowX { get; set; }
        public int VideoWindowY { get; set; }
        public int VideoWindowWidth { get; set; }
        public int VideoWindowHeight { get; set; }
    }
}
