using System;
using System.Runtime.InteropServices;

namespace AppLib
{
    /// <summary>
    /// Asks the Windows multimedia API whether sound can be played and recorded.
    /// </summary>
    public static class AudioDeviceInfo
    {
        [DllImport("winmm.dll")]
        private static extern uint waveOutGetNumDevs();

        [DllImport("winmm.dll")]
        private static extern uint waveInGetNumDevs();

        /// <summary>
        /// True when at least one playback and one recording device exist.
        /// </summary>
        public static bool IsAvailablePlayRecAudioDevice()
        {
            return waveOutGetNumDevs() > 0 && waveInGetNumDevs() > 0;
        }
    }
}
