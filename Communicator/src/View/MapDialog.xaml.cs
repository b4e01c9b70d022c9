using System.Windows;
using serverModelLib.Model;

namespace Communicator.View
{
    /// <summary>
    /// The lift's place on the web map (StaticMapControl), with the key of the server's map
    /// settings.
    /// </summary>
    public partial class MapDialog : Window
    {
        public MapDialog(string address, uint id, string geocode, string name, MAP mapConfig)
        {
            InitializeComponent();
            // The id picks the cached images before the address and geocode start the download.
            map.Id = id;
            map.IntercomName = name;
            if (mapConfig != null)
                map.ApiKey = mapConfig.key;
            map.Address = address;
            map.Geocode = geocode;
        }
    }
}
