// Stand-in for the AudioSwitcher CoreAudio library (Windows audio endpoints), which no registry
// serves. Only the members Communicator's AudioDevices.cs calls. There is no Windows audio stack
// here: it stands for the same sound system as the SIP stand-in (stubs/native/pjsip_lib.c) and
// lists, as Active, that stand-in's microphone (capture), speaker and ringer (playback) under full
// names that begin with the stand-in's names; none when PJSIP_LIB_NO_AUDIO is set, as there. It
// never reports a change.
using System;
using System.Collections.Generic;

namespace AudioSwitcher.AudioApi
{
    public enum DeviceState
    {
        Active,
        Disabled,
        NotPresent,
        Unplugged
    }

    public enum DeviceType
    {
        Playback,
        Capture
    }

    public enum DeviceChangedType
    {
        StateChanged
    }

    public interface IDevice
    {
        Guid Id { get; }
        string FullName { get; }
        DeviceType DeviceType { get; }
        DeviceState State { get; }
    }

    public class DeviceChangedArgs : EventArgs
    {
        public DeviceChangedArgs(IDevice device, DeviceChangedType changedType)
        {
            Device = device;
            ChangedType = changedType;
        }

        public IDevice Device { get; private set; }
        public DeviceChangedType ChangedType { get; private set; }
    }
}

namespace AudioSwitcher.AudioApi.CoreAudio
{
    public class CoreAudioDevice : IDevice
    {
        public Guid Id { get; set; }
        public string FullName { get; set; }
        public DeviceType DeviceType { get; set; }
        public DeviceState State { get; set; }
    }

    public class CoreAudioController
    {
        private readonly List<CoreAudioDevice> _devices = new List<CoreAudioDevice>();

        public CoreAudioController()
        {
            AudioDeviceChanged = new DeviceChanges();
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PJSIP_LIB_NO_AUDIO")))
                return;
            _devices.Add(new CoreAudioDevice { Id = Guid.NewGuid(), FullName = "Stand-in microphone (Stand-in sound card)", DeviceType = DeviceType.Capture, State = DeviceState.Active });
            foreach (var name in new[] { "Stand-in speaker", "Stand-in ringer" })
                _devices.Add(new CoreAudioDevice { Id = Guid.NewGuid(), FullName = name + " (Stand-in sound card)", DeviceType = DeviceType.Playback, State = DeviceState.Active });
        }

        /// <summary>
        /// Device state changes; none are raised here.
        /// </summary>
        public IObservable<DeviceChangedArgs> AudioDeviceChanged { get; private set; }

        public IEnumerable<CoreAudioDevice> GetDevices()
        {
            return new List<CoreAudioDevice>(_devices);
        }

        private class DeviceChanges : IObservable<DeviceChangedArgs>
        {
            private readonly List<IObserver<DeviceChangedArgs>> _observers = new List<IObserver<DeviceChangedArgs>>();

            public IDisposable Subscribe(IObserver<DeviceChangedArgs> observer)
            {
                _observers.Add(observer);
                return new Subscription(() => _observers.Remove(observer));
            }
        }

        private class Subscription : IDisposable
        {
            private Action _remove;

            public Subscription(Action remove)
            {
                _remove = remove;
            }

            public void Dispose()
            {
                if (_remove != null)
                    _remove();
                _remove = null;
            }
        }
    }
}
