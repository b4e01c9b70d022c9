using System;
using System.IO;
using AppLib;
using CentralModelLib.Model;
using NAudio.Wave;

namespace CentralViewModelLib
{
    /// <summary>
    /// One voice message slot of the message studio. Its name counts from 1 before the '-' ("m1-"
    /// for slot m0), which the studio maps back to the slot when a file is loaded into it. The
    /// length is read from the slot's wave file; a slot without a file is empty.
    /// </summary>
    public class UserMsgViewModel : ViewModelBase
    {
        private readonly UserMsg _msg;
        private TimeSpan _duration;

        public UserMsgViewModel(UserMsg msg)
        {
            _msg = msg;
            Name = "m" + (int.Parse(msg.Name.Substring(1)) + 1) + "-" + SharedStrings.Resources.SmallStudioUserMessage;
            _duration = ReadDuration();
        }

        public string Name { get; private set; }

        public string Path { get { return _msg.Path; } }

        public bool Empty { get { return !File.Exists(_msg.Path); } }

        public TimeSpan Duration
        {
            get { return _duration; }
            private set
            {
                if (_duration == value)
                    return;
                _duration = value;
                OnPropertyChanged("Duration");
                OnPropertyChanged("DurationStr");
            }
        }

        public string DurationStr { get { return SmallStudioViewModel.FormatTime(_duration); } }

        /// <summary>
        /// Reads the slot's file again, after it was recorded, loaded or deleted.
        /// </summary>
        public void Refresh()
        {
            Duration = ReadDuration();
            OnPropertyChanged("Empty");
        }

        /// <summary>
        /// Empties the slot.
        /// </summary>
        public void Delete()
        {
            File.Delete(_msg.Path);
            Refresh();
        }

        private TimeSpan ReadDuration()
        {
            if (Empty)
                return TimeSpan.Zero;
            try
            {
                using (var reader = new WaveFileReader(_msg.Path))
                    return reader.TotalTime;
            }
            catch (Exception)
            {
                // A file that is no wave file counts as no recording.
                return TimeSpan.Zero;
            }
        }
    }
}
