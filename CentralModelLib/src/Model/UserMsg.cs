using NAudio.Wave;

namespace CentralModelLib.Model
{
    /// <summary>
    /// One voice message slot of the unit: its name ("m0", "m1", ...) and the local wave file
    /// that holds it, missing while the slot is empty.
    /// </summary>
    public class UserMsg
    {
        /// <summary>
        /// The unit plays 8 kHz 16-bit mono.
        /// </summary>
        public static readonly WaveFormat WAVE_FORMAT = new WaveFormat(8000, 16, 1);

        public UserMsg(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public string Name { get; private set; }
        public string Path { get; private set; }
    }
}
