/*
 * Turns audio-device state changes into a single, delayed "devices changed" callback and supplies
 * timers to the rest of the program. AudioDevices owns a CoreAudioController and an
 * AudioDeviceReporter, and subscribes the reporter to the controller's device-change stream. The
 * reporter ignores events until enabled. Relevant state changes start a one-shot DispatcherTimer,
 * so a burst of changes inside the interval produces one callback when it ticks. Disposing
 * AudioDevices ends the subscription.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Diagnostics;
using AudioSwitcher.AudioApi;
using AudioSwitcher.AudioApi.CoreAudio;
using NLog;
using pclibCS;
using System.Linq;

namespace Communicator
{
    /// <summary>
    /// Each call returns a new timer instance, one kind per method; nothing is cached or shared
    /// between callers.
    /// </summary>
    public class CommunicatorTimerFactory : ILnTimerFactory
    {
        public ILnTimer Create()
        {
            return new global::AppLib.Timers.WpfTimer();
        }
        
        public ILnTimer CreateNotDispatched()
        {
            return new WpfNotDispatchedTimer();
        }
    }

    public sealed class AudioDevices : IDisposable
    {
        private readonly CoreAudioController _audioController;
        private readonly AudioDeviceReporter _audioDeviceReporter;
        private bool _enabled = false;

        public AudioDevices(Action devicesChangedCallback)
        {
            _audioController    = new CoreAudioController();
            // The 3 is a delay in seconds: the callback fires 3 s after the first qualifying
            // change, not after each one.
            _audioDeviceReporter= new AudioDeviceReporter(devicesChangedCallback, 3);
            // From here on, the controller pushes every device change into the reporter's OnNext,
            // but the reporter stays disabled until Enable is set to true.
            _audioDeviceReporter.Subscribe(_audioController.AudioDeviceChanged);
        }

        public List<CoreAudioDevice> GetDevices()
        {
            return (List<CoreAudioDevice>)_audioController.GetDevices();
        }

        /// <summary>
        /// The getter also copies _enabled onto the reporter, so reading this property
        /// resynchronizes the reporter's flag with this one.
        /// </summary>
        public bool Enable
        {
            get
            {
                _audioDeviceReporter.Enabled= _enabled;
                return _enabled;
            }

            set
            {
                if( _enabled != value)
                {
                    _audioDeviceReporter.Enabled = value;
                    _enabled = value;
                }
            }
        }

        public void Dispose()
        {
            // Disposing only ends the subscription; the controller itself is not disposed here.
            _audioDeviceReporter?.Unsubscribe();
        }
    }


    public class AudioDeviceReporter : IObserver<DeviceChangedArgs>
    {
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly string _objNameLogPrefix = "[AUDIODEV]";
        private readonly Action _devicesChangedCallback;
        private DispatcherTimer _notifyTimer;
        private IDisposable _unsubscriber;
        private bool _enabled = false;

        /// <summary>
        /// notificationTimeout is in seconds and clamped: a negative value becomes 1 and anything
        /// over 59 becomes 59, while 0 passes through unchanged.
        /// </summary>
        public AudioDeviceReporter(Action devicesChanged, int notificationTimeout)
        {
            if (notificationTimeout < 0) notificationTimeout = 1;
            if (notificationTimeout > 59) notificationTimeout = 59;

            _enabled = false;
            _devicesChangedCallback = devicesChanged;

            // A DispatcherTimer raises Tick on the dispatcher of the thread that constructs this
            // reporter, so the callback runs on that thread.
            _notifyTimer = new DispatcherTimer()
            {
                Interval = new TimeSpan(0, 0, 0, notificationTimeout), 
                IsEnabled = false,
            };

            _notifyTimer.Tick += OnNotify;
            _logger.Info($"{_objNameLogPrefix} Started with notification timeout {notificationTimeout} sec.");
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }

            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                }
            }
        }

        public virtual void Subscribe(IObservable<DeviceChangedArgs> provider)
        {
            _unsubscriber= provider.Subscribe(this);
        }

        public virtual void Unsubscribe()
        {
            _logger.Info($"{_objNameLogPrefix} Stopped.");
            _unsubscriber.Dispose();
        }

        public virtual void OnCompleted()
        {
            _logger.Debug($"{_objNameLogPrefix} Completed.");
        }

        public virtual void OnError(Exception error)
        {
            _logger.Error($"{ _objNameLogPrefix} exception {error.Message}");
        }

        public virtual void OnNext(DeviceChangedArgs value)
        {
            // Only StateChanged events are handled while enabled; add, remove and default-device
            // events are dropped.
            if(_enabled && (value.ChangedType == DeviceChangedType.StateChanged))
            {
                IDevice device = value.Device;
                if (device == null) { _logger.Error($"{_objNameLogPrefix}NULL device"); return; }
                DeviceState state = device.State;

                // Devices whose full name contains "Unknown" are logged as a warning and never
                // start the timer.
                if (device.FullName.Contains("Unknown"))
                {
                    _logger.Warn($"{_objNameLogPrefix} WARNING: name:\"{device.FullName}\"(!) state:{state}, type:{device.DeviceType}, id:{device.Id}");

                    return;
                }

                // Only Active, Unplugged and NotPresent start the countdown; other states are just
                // logged. If the timer is already running it is not restarted, so the delay runs
                // from the first change in a burst.
                if ((state == DeviceState.Active) || (state == DeviceState.Unplugged) || (state == DeviceState.NotPresent))
                {
                    if (_notifyTimer.IsEnabled == false)
                    {
                        _logger.Debug($"{_objNameLogPrefix} timer started");
                        _notifyTimer.Start();
                    }
                }

                _logger.Debug($"{_objNameLogPrefix} state:{state}, type:{device.DeviceType}, name:\"{device.FullName}\" id:{device.Id}");
            }
        }

        private void OnNotify(object sender, EventArgs e)
        {
            // Enabled is checked again at tick time, so disabling the reporter during the
            // countdown suppresses the pending callback.
            var send = (_enabled && (_devicesChangedCallback != null));
            // Stopping makes the timer one-shot; the next qualifying change starts a new
            // countdown.
            _notifyTimer.Stop();

            _logger.Debug($"{_objNameLogPrefix} Notification " + (send? "sent" : "disabled"));
            if (send)
            {
                _devicesChangedCallback();
            }
        }
    }
}
