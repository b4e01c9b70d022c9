namespace pjsipLibCS
{
    /// <summary>
    /// An audio device of the wrapper's list: a record device has inputs, a playback device
    /// outputs. Idx is the id SetAudioDevices and SetRingingDevice take.
    /// </summary>
    public class AudioDevice
    {
        public AudioDevice(External.AudioDeviceStr device)
        {
            Idx = device.idx;
            Name = device.name;
            IsRecord = device.input_count > 0;
            IsPlayback = device.output_count > 0;
        }

        public string Name { get; set; }
        public int Idx { get; private set; }
        public bool IsRecord { get; private set; }
        public bool IsPlayback { get; private set; }
    }
}
