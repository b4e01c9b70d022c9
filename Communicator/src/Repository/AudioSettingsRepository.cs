/*
 * Persists one AudioSettingsModel in the file named at construction. The AudioSettings getter
 * creates defaults and loads the file on first access, SaveToFile writes the model back, and
 * Dispose saves it. The overloads that take a file name and the device transfer methods throw
 * NotSupportedException.
 */
using AppLib;
using Communicator.Model;
using System;

namespace Communicator.Repository {
    public class AudioSettingsRepository : RepositoryBase {
        private String fileName;        

        private AudioSettingsModel audioSettings;
        public AudioSettingsModel AudioSettings {
            get {
                // audioSettings is assigned before LoadFromFile runs, so the load has an object to
                // fill. Later accesses return the same instance without reloading.
                if (audioSettings == null) {
                    audioSettings = new AudioSettingsModel();
                    LoadFromFile();                    
                }
                return audioSettings;
            }
        }

        /// <summary>
        /// Konstruktor pro tride
        /// </summary>
        /// <param name="fileName">Nazev ukladaciho souboru</param>
        public AudioSettingsRepository(String fileName)
            : base() {
            if (fileName == null)
                throw new ArgumentNullException("fileName");

            this.fileName = fileName;            
        }


        public override void Dispose() {
            SaveToFile();
        }


        /// <summary>
        /// Zapise AudioSettings do lokalniho souboru
        /// </summary>
        /// <returns>False pri chybe, true jinak</returns>
        public bool SaveToFile() {
            // This goes through the AudioSettings getter, so saving before any read first loads
            // the file and then writes it back.
            return Serializer.Serialize(typeof(AudioSettingsModel), fileName, AudioSettings);
        }
        /// <summary>
        /// Nacte AudioSettings z lokalniho souboru
        /// </summary>
        /// <returns>False pri chybe, true jinak</returns>
        public bool LoadFromFile() {
            bool success = Serializer.Deserialize<AudioSettingsModel>(fileName, ref audioSettings);
            
            // Volumes outside 0 to 255 fall back to 170. For example, a stored 300 or -1 becomes
            // 170, while 0 and 255 are kept. This check runs whether or not deserialization
            // succeeded.
            if (audioSettings.MicVolume < 0 || audioSettings.MicVolume > 255)
                audioSettings.MicVolume = 170;

            if (audioSettings.SpeakerVolume < 0 || audioSettings.SpeakerVolume > 255)
                audioSettings.SpeakerVolume = 170;
            
            return success;
        }


        public override bool SaveToFile(String fileName) {
            throw new NotSupportedException();
        }

        public override bool LoadFromFile(String fileName) {
            throw new NotSupportedException();
        }

        public override void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction) {
            throw new NotSupportedException();
        }

        public override void SaveToDevice(EventHandler<RepositoryResultEventArgs> doneAction) {
            throw new NotSupportedException();
        }
    }
}
