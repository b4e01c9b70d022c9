/*
 * Holds serializable audio device names and speaker and microphone volumes. Device names default
 * to empty and both volumes default to 170; AudioSettingsRepository stores this model on disk.
 */
using System;

namespace Communicator.Model {
    [Serializable]
    public class AudioSettingsModel {
        public String PlaybackName { get; set; }
        public String PlaybackRingingName { get; set; }
        public String RecordName { get; set; }

        public int SpeakerVolume { get; set; }
        public int MicVolume { get; set; }
        
        public AudioSettingsModel() {
            PlaybackName = String.Empty;
            PlaybackRingingName = String.Empty;
            RecordName = String.Empty;

            // The default 170 is the same value that AudioSettingsRepository.LoadFromFile uses for
            // any loaded volume outside 0 to 255.
            SpeakerVolume = 170;
            MicVolume = 170;
        }
        
    }
}
