/*
 * Records voice messages from a chosen capture device, plays them back with pause and seek, and
 * keeps the total length of all messages within an eight-minute budget. Loading, saving and
 * deleting are passed to the repository. Commands call changeState, which picks play, Pause,
 * record, stopPlaying or stopRecording from the current and requested state. Capture runs from the
 * moment a device is selected; dataReady stores audio only while outputStream exists and stops at
 * the limit. outputStream and AllMsgDuration are shared by dataReady, record and stopRecording
 * under lock(this), and repository changes rebuild Msgs through onMsgChange.
 */
using System;
using System.Collections.Generic;
using CentralModelLib.Model;
using CentralModelLib.Repository;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using NAudio.Wave;
using NAudio.Mixer;
using System.Windows.Threading;
using System.IO;
using AppLib;
using CentralModelLib;
using System.Linq;
using AppLib.ModalDialogs;
using System.Windows.Forms;

using AppStrings = SharedStrings.Resources;
using NLog;

namespace CentralViewModelLib
{
	public class SmallStudioViewModel : ViewModelBase
	{
		/// <summary>
		/// The four states change only through changeState, because State has a private setter; the
		/// Playing, Recording, Stopped and Paused flags are read from it.
		/// </summary>
		public enum StateE{STOPPED, RECORDING, PLAYING, PAUSED};

		public ObservableCollection<ContextMenuItem> 	ContextMenuItems {get; private set;}
		public ObservableCollection<UserMsgViewModel>   Msgs    	{get; private set;}
		/// <summary>
		/// Display names of capture devices, in the same order as deviceNumbers.
		/// </summary>
		public IList<string>							Devices		{get; private set;}

		/// <summary>
		/// Minutes, then seconds padded to two digits, so 3 and 7 give "3:07".
		/// </summary>
		public const string TIME_FORMAT = "{0}:{1:d2}";
        public const string ZERO_TIME = "0:00"; 
        public const string EMPTY_NAME = "----------------------"; 

        /// <summary>
        /// Budget for the sum of all message durations; TimeLeft goes negative once it is exceeded,
        /// and writing to the device is then disabled.
        /// </summary>
        public readonly TimeSpan TIME_LIMIT = new TimeSpan(0, 8, 0);

		private Window _mainWindow;                        // To have parent to select from Modal dialogs.
        private readonly UserMsgRepository repo;
		private int?   selectedDeviceIndex;
		/// <summary>
		/// Entry i is the WaveIn device number of Devices[i]; the constructor fills both lists
		/// together, so they stay the same length.
		/// </summary>
		private readonly List<int> deviceNumbers = new List<int>();
		/// <summary>
		/// Counts buffers in dataReady so that TimeLeft notifications are raised only on every
		/// fifth buffer.
		/// </summary>
		private int    counter = 0;

		/// <summary>
		/// Peak input level set by dataReady, roughly 0 to 1 because samples are divided by 32767.
		/// </summary>
		private double recLevel;
    	public double   RecLevel
    	{
    		get { return recLevel; }
    		set
    		{
    			if (recLevel == value)
    				return;
    			recLevel = value;
    			OnPropertyChanged("RecLevel");
    		}
    	}

        private bool _showMicDeviceErrorString;
        public bool  ShowMicDeviceErrorString
        {
            get 
            { 
                return _showMicDeviceErrorString; 
            }
            set
            {
                _showMicDeviceErrorString = value; 
                OnPropertyChanged("ShowMicDeviceErrorString");
            }
        }

    	private double micLevel;
    	public double   MicLevel
    	{
    		get { return micLevel; }
    		set
    		{
    			if (micLevel == value)
    				return;
    			micLevel = value;

    			OnPropertyChanged("MicLevel");

                // Each new level clears the error flag first. A failure while setting the mixer
                // percent sets the flag again, which also disables RecordCmd. A value of 0.5 gives
                // 50 percent.
                ShowMicDeviceErrorString = false;

    			try
    			{
                    if (micVolumeControl != null)
    				    micVolumeControl.Percent = value * 100.0;
    			}
                catch
    			{
                    ShowMicDeviceErrorString = true;
    			}
    		}
    	}

    	public int? SelectedDeviceIndex
    	{
    		get { return selectedDeviceIndex; }
    		set
    		{
    			if (selectedDeviceIndex == value)
    				return;

    			selectedDeviceIndex = value;
    			OnPropertyChanged("SelectedDeviceIndex");

    			// The previous capture is stopped and released before a new one opens, so only one
    			// WaveIn is live at a time.
    			if (waveIn != null)
    			{
    				waveIn.StopRecording();
    				waveIn.Dispose();
    			}

    			try
    			{
    				// The index goes through deviceNumbers because the constructor skipped devices
    				// that have no matching mixer.
    				waveIn = new WaveIn
    				{
    					DeviceNumber = deviceNumbers[selectedDeviceIndex.Value],
    					WaveFormat   = UserMsg.WAVE_FORMAT,
    				};

    				waveIn.DataAvailable += dataReady;
    				tryGetVolumeControl();
    				// Capture keeps running after this point, so the level meter updates all the
    				// time; audio is kept only while record has created outputStream.
    				waveIn.StartRecording();
    			}
    			catch (Exception ex)
    			{
                    logger.Error(ex.Message);
    			}
    		}
    	}

    	private float volumeLevel;
    	public float VolumeLevel
    	{
    		get { return volumeLevel; }
    		set
    		{
    			if (volumeLevel == value)
    				return;
    			volumeLevel = value;
    			OnPropertyChanged("VolumeLevel");

    			// The change reaches audio that is already playing; a stream created later in play
    			// also takes VolumeLevel.
    			if (inputStream != null)
    				inputStream.Volume = volumeLevel;
    		}
    	}

		private StateE state;
        public StateE State
        {
            get { return state; }
            private set
            {
                if (state == value)
                    return;
                state = value;
                OnPropertyChanged("State");
                OnPropertyChanged("Playing");
                OnPropertyChanged("Recording");
                OnPropertyChanged("Stopped");

                // updates state of commands.
                CommandManager.InvalidateRequerySuggested();
            }
        }

		/// <summary>
		/// Works on the pair of current and requested state. Any pair not listed here does nothing,
		/// for example RECORDING to PAUSED or PAUSED to RECORDING. The helpers set State
		/// themselves.
		/// </summary>
		private void changeState(StateE newState)
		{
		    switch (state)
			{
				case StateE.PLAYING:
					switch (newState)
					{
						case StateE.PLAYING:
							return;
						case StateE.STOPPED:
							stopPlaying();
							return;
						case StateE.RECORDING:
							stopPlaying();
							// Playback stops first, which closes the reader on the message file
							// before a new recording of it begins.
							record();
							return;
						case StateE.PAUSED:
							Pause();
							return;
					}
					break;
				case StateE.RECORDING:
					switch (newState)
					{
						case StateE.STOPPED:
							stopRecording();
							return;
						case StateE.PLAYING:
							// Stopping writes the WAV file first, so play then opens the new
							// recording.
							stopRecording();
							play();
							return;
					}
					return;
				case StateE.STOPPED:
					switch (newState)
					{
						case StateE.RECORDING:
							record();
							return;
						case StateE.PLAYING:
							play();
							return;
					}
					break; 
				case StateE.PAUSED:
					switch (newState)
					{
						case StateE.STOPPED:
							// A paused stream is still open, so stopPlaying passes its null check
							// and closes it.
							stopPlaying();
							return;
						case StateE.PLAYING:
							// play sees PAUSED and resumes the open stream rather than reopening
							// the file.
							play();
							return;
					}
					break;
			}
		}

		public bool Playing   { get { return state == StateE.PLAYING; } }
    	public bool Recording { get { return state == StateE.RECORDING; } }
    	public bool Stopped   { get { return state == StateE.STOPPED; } }
        public bool Paused    { get { return state == StateE.PAUSED; } }

		private string durationStr;
		public string DurationStr
		{
			get { return durationStr; }
			set
			{
				if (durationStr == value)
					return;
				durationStr = value;
				OnPropertyChanged("DurationStr");
			}
		}

		private string positionStr;
		public string PositionStr
		{
			get { return positionStr; }
			set
			{
				if (positionStr == value)
					return;
				positionStr = value;
				OnPropertyChanged("PositionStr");
			}
		}

		private DispatcherTimer timer;

		/// <summary>
		/// Position and MaxDuration are byte offsets into the playback stream, not seconds.
		/// </summary>
		private double position;
		public double Position
		{
			get { return position; }
			set
			{
				if (position == value)
					return;
				// An outside change seeks the open stream before listeners are told.
				position = value;
				ChangePlayPosition();
				OnPropertyChanged("Position");
			}
		}

		private double maxDuration;
		public double MaxDuration
		{
			get { return maxDuration; }
			set
			{
				if (maxDuration == value)
					return;
				maxDuration = value;
				OnPropertyChanged("MaxDuration");
			}
		}

        private string _playStr;
        public string PlayStr
        {
            get { return _playStr; }
            set
            {
                if (_playStr == value)
                    return;
                _playStr = value;
                OnPropertyChanged("PlayStr");
            }
        }

        /// ****************************************************
        /// SSM7M-400
        /// 
        /// Vlastinost pro volbu (vyber) hlasove zpravy formulare
        /// nastavenime vlastnosti do formulare budou zobrazeny 
        /// vlastnosti zpravy.
        /// ****************************************************
        private UserMsgViewModel selectedMsg;
        public UserMsgViewModel SelectedMsg
        {
            get { return selectedMsg; }
            set
            {
                if (selectedMsg == value)
                    return;

                // Playback or recording stops before the selection changes, so stopRecording still
                // writes to the message that was being recorded.
                changeState(StateE.STOPPED);

				selectedMsg = value;

				if (selectedMsg != null && value != null)
					PlayStr = selectedMsg.Name + " (" + selectedMsg.DurationStr + ")";
                else // empy
                    PlayStr = EMPTY_NAME;

                // The position shows zero again, and the duration shows the new message's value,
                // or zero when nothing is selected.
                PositionStr = ZERO_TIME;

                if (value == null)
                    DurationStr = ZERO_TIME;
                else
                    DurationStr = selectedMsg.DurationStr;

                OnPropertyChanged("SelectedMsg");
            }
        }

        /// ********************************************************
        /// SSM7M-402: Vypocet celkove delky zpravy.
        /// 
        /// Tento vypocet je interni a slouzi k pozdejsimu umozneni 
        /// kontroly delky zpravy.
        /// ********************************************************
        public TimeSpan AllMsgDuration { get; private set; }
        public string AllMsgDurationStr
        {
	        get
	        {
    	        return FormatTime(AllMsgDuration);
	        }
        }

        /// <summary>
        /// Negative when the messages exceed the limit; a total of 9:05 gives -1:05.
        /// </summary>
        public TimeSpan TimeLeft
        {
            get
            {
                return TIME_LIMIT - AllMsgDuration;
            }
        }

        public string TimeLeftStr
        {
            get { return FormatTime(TimeLeft); }
        }

		/// **************************************************
		/// Connecting WavIn and WavOut input output devices
		/// **************************************************
		private WaveIn waveIn;
		/// <summary>
		/// Set by tryGetVolumeControl; while it is null, MicLevel only stores the value.
		/// </summary>
		private UnsignedMixerControl micVolumeControl;
        
		private IWavePlayer waveOut;
        private WaveChannel32 inputStream;

		/// <summary>
		/// Not null only between record and stopRecording. Both change it under lock(this), and
		/// dataReady checks it to decide whether to keep incoming audio.
		/// </summary>
		private MemoryStream outputStream;

        /// <summary>
        /// Total of the other messages, taken when recording starts; dataReady adds the growing
        /// recording to it.
        /// </summary>
        private TimeSpan allMsgDurationTmp;

		public ICommand LoadFileDialogCmd { get; private set; }

		public ICommand PlayCmd { get; private set; }
		public ICommand RecordCmd { get; private set; }

		public ICommand DefVolCmd { get; private set; }
		public ICommand MuteCmd { get; private set; }

		public ICommand StopCmd { get; private set; }
		public ICommand PauseCmd { get; private set; }
		public ICommand DeleteCmd { get; private set; }

		public SmallStudioViewModel(Window mainWindow, UserMsgRepository repo)
		{
            if (repo == null)
                throw new ArgumentNullException("repo");
            this.repo = repo;

            _mainWindow = mainWindow;

            // Kept in a field so the device-load callback can call Reset on it.
            loadMsgFromDevCmd = new SynchCommand((p) => LoadMsgsFromDevice(), p => Stopped, "LoadMessagesFromDevice");

			ContextMenuItems = new ObservableCollection<ContextMenuItem>();
			ContextMenuItems.Add(new ContextMenuItem { Content = AppStrings.SmallStudioToolBarNewSet, 		    StringIcon = "\xE109", Command = new RelayCommand((param) => NewMsgs(),   p => Stopped      , "NewSet") });
            ContextMenuItems.Add(new ContextMenuItem { Content = AppStrings.MainMenuReadConfiguration,          StringIcon = "\xE118", Command = loadMsgFromDevCmd });
            // Writing needs the stopped state, at least one message, and a total within
            // TIME_LIMIT.
            ContextMenuItems.Add(new ContextMenuItem { Content = AppStrings.MainMenuWriteConfiguration,         StringIcon = "\xE11C", Command = new RelayCommand((param) => SaveMsgsToDevice(), p => Stopped && Msgs.Count > 0 && TimeLeft >= TimeSpan.Zero, "SaveMessagesToDevice") }); 
			ContextMenuItems.Add(new ContextMenuItem { Content = AppStrings.SmallStudioDeleteAllMsgsInDevice,    StringIcon = "\xE10A", Command = new RelayCommand(
				(param) => DeleteAllMsgsInDevice((x, y) =>
				{
					// x is the success flag and y the info text; a failure carrying "no messages"
					// shows an information dialog and ends here.
					if (!x && y == "no messages")
					{
                        new InformationWindow().ShowDialog(_mainWindow, LnApp.AppName,
							AppStrings.SmallStudioMessagesCantBeDeleted, AppStrings.SmallStudioLoadFromDeviceNoMessages);
						return;
					}

					if (x)
					{
						if (Msgs.Count > 0)
						NewMsgs();                  // To reset view.

                        new InformationWindow().ShowDialog(_mainWindow, LnApp.AppName,
							AppStrings.SmallStudioMessagesWasDeleted, "");
                    }
                }), p => Stopped, "DeleteAll") });
			ContextMenuItems.Add(new ContextMenuItem { Content = AppStrings.SmallStudioToolBarLoadFromDirectory, StringIcon = "\xE1A5", Command = new RelayCommand((param) => LoadMsgsFromDir(), p => Stopped, "LoadFromDirectory") });
            ContextMenuItems.Add(new ContextMenuItem { Content = AppStrings.SmallStudioToolBarSaveToDirectory,   StringIcon = "\xE105", Command = new RelayCommand((param) => SaveMsgsToDir(), p => Stopped, "SaveToDirectory") }); 

			DefVolCmd  = new RelayCommand(c => VolumeLevel = 0.5f, "DefaultVolume");
			MuteCmd    = new RelayCommand(c => VolumeLevel = 0.0f, "Mute");

            repo.RepoChanged += onMsgChange;  // Enable auto refresh view according to repository chanches.

			Msgs = new ObservableCollection<UserMsgViewModel>();

			Devices = new List<string>();

			// Only mixers with a WaveIn destination are kept. A capture device is listed only if
			// its product name equals one of those mixer names.
			var mixers = Mixer.Mixers.Where(c => c.Destinations.Any(d => d.ComponentType == MixerLineComponentType.DestinationWaveIn)).ToList();
			// select all names of voice input devices
			for (int n = 0; n < WaveIn.DeviceCount; n++)
			{
				string dev = WaveIn.GetCapabilities(n).ProductName;

				try
				{
					if (mixers.Any(c => c.Name == dev))
					{
						Devices.Add(dev);
						deviceNumbers.Add(n);
					}
				}
				catch (Exception ex)
				{
					logger.Error(ex.Message);
				}
			}

			// Selecting the first device opens and starts capture through the setter.
			// tryGetVolumeControl then runs while MicLevel is still 0, and the MicLevel = 0.5
			// below sets the control to 50 percent.
			if (Devices.Count > 0)
				SelectedDeviceIndex = 0;

			// Default insert value
			MicLevel    = 0.5;
			VolumeLevel = 0.5f;
			PositionStr = DurationStr = ZERO_TIME;
			PlayStr     = EMPTY_NAME;

			LoadFileDialogCmd = new RelayCommand(LoadFileDialog, "LoadFile");
			// Play needs a selected, non-empty message and is disabled while playing; from PAUSED
			// it resumes.
			PlayCmd		      = new RelayCommand((param) => changeState(StateE.PLAYING),   
													p => (SelectedMsg != null && !SelectedMsg.Empty && State != StateE.PLAYING), "Play");
            PauseCmd	      = new RelayCommand((param) => changeState(StateE.PAUSED),    p => (state == StateE.PLAYING), "Pause");
			// Recording also needs a device, no mixer error and the stopped state. When the budget
			// is used up, only a non-empty message can be recorded again, because record first
			// subtracts its old duration.
			RecordCmd	      = new RelayCommand((param) => changeState(StateE.RECORDING), 
													p => (SelectedMsg != null && 
                                                          SelectedDeviceIndex != null && 
															!ShowMicDeviceErrorString &&
                                                          (State == StateE.STOPPED) && 
                                                          (AllMsgDuration < TIME_LIMIT || !SelectedMsg.Empty)), "Record");
			StopCmd	          = new RelayCommand((param) => changeState(StateE.STOPPED),   p => (State != StateE.STOPPED), "Stop");
			// The parameter is expected to be the row's UserMsgViewModel.
			DeleteCmd         = new RelayCommand(DeleteMsg, p => !(p as UserMsgViewModel).Empty, "Delete");

			// The timer only drives refreshPosition; 1 ms is the requested interval, and actual
			// ticks depend on the dispatcher.
			timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(0.001) };
			timer.Tick += refreshPosition;

			waveOut = new WaveOut();
                // Playback that ends by itself also goes through stopPlaying, which returns to
                // STOPPED.
                waveOut.PlaybackStopped += delegate(object sender, StoppedEventArgs e) { stopPlaying(); };
		}

		private void refreshPosition(object sender, EventArgs e)
		{
			if (State == StateE.STOPPED || State == StateE.PAUSED) 
				return;

			// The field is written, not the property, so reporting progress does not seek the
			// stream through ChangePlayPosition.
			position = Convert.ToDouble(inputStream.Position);
			OnPropertyChanged("Position");

			PositionStr = string.Format(TIME_FORMAT,
				inputStream.CurrentTime.Minutes,
				inputStream.CurrentTime.Seconds);
		}

		private void play()
		{
			// The stream from the earlier play is kept, so playback continues where Pause left it.
			if (State == StateE.PAUSED)
			{
				timer.Start();
				waveOut.Play();
				State = StateE.PLAYING;
				return;
			}

			if (SelectedMsg == null) return;

			// With padding off, reading ends at the end of the file instead of returning silence,
			// so playback can stop by itself.
			inputStream = new WaveChannel32(new WaveFileReader(SelectedMsg.Path))
			{
				PadWithZeroes = false,
				Volume = VolumeLevel
			};

			waveOut.Init(inputStream);

			// Stream length in bytes, in the same unit as Position.
			MaxDuration = Convert.ToDouble(inputStream.Length);

			timer.Start();
			waveOut.Play();

			State = StateE.PLAYING;
		}

		private void ChangePlayPosition()
		{
			if (inputStream != null)
				inputStream.Position = Convert.ToInt64(Position);
		}

		/// <summary>
		/// Pause keeps inputStream open; play resumes it and stopPlaying closes it.
		/// </summary>
		private void Pause()
		{
			waveOut.Pause();
			timer.Stop();
			State = StateE.PAUSED;
		}

		private void stopPlaying()
		{
			// A second call finds inputStream null and does nothing, for example when
			// PlaybackStopped follows Stop.
			if (inputStream != null)
			{
				waveOut.Stop();
				inputStream.Close();
				// inputStream is set to null before Position = 0, so the Position setter finds no
				// stream to seek.
				inputStream = null;
				Position = 0;
				PositionStr = string.Format(TIME_FORMAT, 0, 0);

				timer.Stop();

				State = StateE.STOPPED;
			}
		}

		private void record()
		{
		    lock (this)
			{
				// The recording replaces the selected message, so its old length leaves the total.
				// A 5:00 total with a 1:00 message leaves a 4:00 baseline.
				AllMsgDuration -= SelectedMsg.Duration;
				allMsgDurationTmp = AllMsgDuration;

				outputStream = new MemoryStream();
			}

			DurationStr = ZERO_TIME;
			State       = StateE.RECORDING;
		}

		private void stopRecording()
		{
			lock (this)
			{
				// Wave File Normalization (power level leveling.)

				byte[] buffertmp = outputStream.ToArray();    
				// Each byte pair is read as one 16-bit sample, and the largest magnitude is
				// tracked for scaling.
				short[] samples = new short[buffertmp.Length / 2];
				int max = 0;

				for (int i = 0; i < buffertmp.Length; i += 2)
				{
					int val = samples[(i / 2)] = BitConverter.ToInt16(buffertmp, i);
					if (Math.Abs(val) > max) max = Math.Abs(val);
				}

				// Scales the largest sample magnitude up to 0x7fff; for example, a peak of 16383
				// gives a factor of about 2.0. Both positive and negative values set the peak, so
				// every scaled sample stays within the 16-bit range.
				double	normedVal = 0x7fff / (double)max;

				for (int i = 0; i < samples.Length; i++)
				{
					// Each scaled sample goes back into the same byte array at its original pair
					// of positions.
					byte[] normedBytes = BitConverter.GetBytes((short)(samples[i] * normedVal));
					buffertmp[2 * i] = normedBytes[0];
					buffertmp[(2 * i) + 1] = normedBytes[1];
				}

				// The scaled data is written to the selected message's path, and Refresh follows
				// after the memory stream is closed.
				using (WaveFileWriter writer = new WaveFileWriter(SelectedMsg.Path, UserMsg.WAVE_FORMAT))
				{
					writer.Write(buffertmp, 0, buffertmp.Length);
				}

				// writing of voice file was close to here.
				outputStream.Close();
				outputStream = null;

				SelectedMsg.Refresh();
			}

			// When dataReady calls this method it already holds the lock on the same thread, and
			// Monitor allows that re-entry.
			State = StateE.STOPPED;
		}


		/// <summary>
		/// The level meter is fed by a peak taken from every 100th byte offset, which is every 50th
		/// 16-bit sample, whether or not recording is active.
		/// </summary>
		private void dataReady(object sender, WaveInEventArgs e)
		{
			double max = 0;

			for (int n = 0; n < e.BytesRecorded; n += 100)
			{
				float val = BitConverter.ToInt16(e.Buffer, n) / 32767f;
				if (Math.Abs(val) > max)
					max = Math.Abs(val);
			}

			RecLevel = max;

			lock (this)
			{
				if (outputStream != null)
				{
					// The expression reduces to bytes / 16000 seconds, so a 3200-byte buffer
					// counts as 0.2 s. If this buffer would reach TIME_LIMIT, recording ends and
					// the buffer is dropped.
					if ((AllMsgDuration + TimeSpan.FromSeconds(e.BytesRecorded/16.0*8.0/1.0/8000.0)) >= TIME_LIMIT)
					{
						stopRecording();
						return;
					}

					outputStream.Write(e.Buffer, 0, e.BytesRecorded);

					// The total is rebuilt as baseline plus the whole recording; a 4:00 baseline
					// plus 32000 bytes (2 s) gives 4:02.
					AllMsgDuration = allMsgDurationTmp + TimeSpan.FromSeconds(outputStream.Length / 16.0 * 8.0 / 1.0 / 8000.0);

					// The title shows the recording's own length, not the total.
					PlayStr = selectedMsg.Name + " (" + FormatTime(TimeSpan.FromSeconds(outputStream.Length / 16.0 * 8.0 / 1.0 / 8000.0)) + ")";
					// counter values 0, 5, 10 and so on trigger the notifications, which limits
					// how often TimeLeft is raised.
					if (counter++ % 5 == 0)
					{
						OnPropertyChanged("TimeLeft");
						OnPropertyChanged("TimeLeftStr");
					}
				}
			}
		}

        // ***********************************************
        // Auto refresh view on chnages in repository 
        // (loading, deleting voice messages from device, etc.)
        // ***********************************************
        private void onMsgChange(object sender, RepositoryResultEventArgs e)
        {
            UserMsgViewModel tmp = SelectedMsg;

            // The list is cleared even when the repository reports failure, which leaves it empty.
            Msgs.Clear();

            if (!e.Success)
                return;

            foreach (UserMsg m in repo.Messages)
            {
                UserMsgViewModel vm = new UserMsgViewModel(m);
                // Rows report Duration changes, for example after a new recording, so the total
                // and time left follow.
                vm.PropertyChanged += (s, arg) => {
                    if (arg.PropertyName == "Duration")
                        updateAllMsgDuration();
                }; 
                Msgs.Add(vm);
            }
            
            updateAllMsgDuration();

            if (tmp != null)
            {
                // Rows are new objects, so the selection is matched by name and may become null;
                // the setter stops playback because the object differs.
                SelectedMsg = Msgs.FirstOrDefault(c => c.Name == tmp.Name);
                OnPropertyChanged("SelectedMsg");
            }
        }

		private void updateAllMsgDuration()
		{
			// Sums the Duration of every row in Msgs.
			AllMsgDuration = Msgs.Aggregate(TimeSpan.Zero, (t, m) => t + m.Duration);
			OnPropertyChanged("AllMsgDuration");
			OnPropertyChanged("AllMsgDurationStr");
			OnPropertyChanged("TimeLeft");
			OnPropertyChanged("TimeLeftStr");
		}
        
        // *********************************************
        // Testuje, zda jsou podporovany moznosti mixeru 
        // na vstupu zarizeni. 
        // *********************************************
        private void tryGetVolumeControl()
        {
            ShowMicDeviceErrorString = false;

            try
            {
                // The lookup runs only on major version 6 or later; older systems leave
                // micVolumeControl and the error flag unchanged.
                if (Environment.OSVersion.Version.Major >= 6) // Vista and over
                {
                    foreach (MixerControl vol in waveIn.GetMixerLine().Controls)
                    {
                        if (vol.ControlType == MixerControlType.Volume)
                        {
                            // The first Volume control is taken. If it is not an
                            // UnsignedMixerControl, the cast gives null and the exception on the
                            // next line sets the error flag.
                            micVolumeControl = vol as UnsignedMixerControl;
                            micVolumeControl.Percent = MicLevel * 100.0;
                            break;
                        }
                    }
                }
            }
            catch
            {
                ShowMicDeviceErrorString = true;
            }
        }

        private void NewMsgs()
        {
            repo.New();
        }

	    /// <summary>
	    /// Hands the chosen folder to the repository; cancelling does nothing.
	    /// </summary>
	    void LoadMsgsFromDir()
	    {
            var fbd = new FolderBrowserDialog { ShowNewFolderButton = false };

            if (fbd.ShowDialog() == DialogResult.OK)
            {
                repo.LoadFromFile(fbd.SelectedPath);
            }
        }

	    public void SaveMsgsToDir()
	    {
            var fbd = new FolderBrowserDialog();
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                repo.SaveToFile(fbd.SelectedPath);
            }
        }

        void SaveMsgsToDevice()
        {
            // The callback shows an error window on failure and a success window otherwise.
            repo.SaveToDevice((sender, e) =>
            {
				if (!e.Success)
                    new ErrorWindow().ShowDialog(_mainWindow, LnApp.AppName,
                        AppStrings.SmallStudioSaveToDeviceError, AppStrings.SmallStudioSaveToDeviceErrorDesc);
                else
                    SuccessWindow.ShowDialogStaticAsync(_mainWindow, LnApp.AppName,
                        AppStrings.VoiceMessagesSavedSuccessfully, "");
            });
        }

        private SynchCommand loadMsgFromDevCmd;

        void LoadMsgsFromDevice()
        {
            repo.LoadFromDevice((sender, e) =>
            {
                if (!e.Success)
                {
                    new ErrorWindow().ShowDialog(_mainWindow, LnApp.AppName,
                        AppStrings.SmallStudioLoadFromDeviceError, AppStrings.SmallStudioLoadFromDeviceErrorDesc);    
                }
                else if (e.Info != null && e.Info.Equals("no messages"))
                {
                    new InformationWindow().ShowDialog(_mainWindow, LnApp.AppName,
                        AppStrings.SmallStudioCantBeLoadedFromDevice, AppStrings.SmallStudioLoadFromDeviceNoMessages);
                }

                // Reset is reached on every outcome, including errors and "no messages".
                loadMsgFromDevCmd.Reset();
            });
        }

	    /// <summary>
	    /// Same flow as LoadMsgsFromDir, but public.
	    /// </summary>
	    public void Load()
	    {
            var fbd = new FolderBrowserDialog { ShowNewFolderButton = false };

            if (fbd.ShowDialog() == DialogResult.OK)
            {
                repo.LoadFromFile(fbd.SelectedPath);
            }
        }

	    public void Save()
	    {
            var fbd = new FolderBrowserDialog();
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                repo.SaveToFile(fbd.SelectedPath);
            }
        }

        /// <summary>
        /// Passes the callback straight to the repository; the context menu supplies one that shows
        /// dialogs.
        /// </summary>
        public void DeleteAllMsgsInDevice(Action<bool, string> done)
        {
            repo.DeleteAllMsgsInDevice(done);
        }

        public void DeleteMsg(object msg)
		{
            UserMsgViewModel msgg = msg as UserMsgViewModel;

            // Ask confirm changes
            bool? confirmed = new ConfirmWindow().ShowDialog(System.Windows.Application.Current.MainWindow, LnApp.AppName, AppStrings.DeleteMsgProceed, AppStrings.DeleteMsgProceedDesc);

			// The result is nullable; only an explicit true deletes, so closing the dialog counts
			// as no.
			if (confirmed == true)
			{
                msgg.Delete();

				// Deleting the selected message refreshes the title with its current name and
				// duration.
				if (selectedMsg != null && SelectedMsg.Equals(msgg))
		            PlayStr = string.Format("{0} ({1})", msgg.Name, msgg.DurationStr);
			}
		}

		public void LoadFileDialog(object row)
		{
			var dlg = new OpenFileDialog();
			UserMsgViewModel selectedRow = row as UserMsgViewModel;

			if (selectedRow == null)
				return;

			dlg.DefaultExt = ".wav";
			dlg.Filter = " Waveform Audio File Format (.wav)|*.wav";

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// A row named "m3-Intro" gives "m3"; splitting on 'm' gives "" and "3", and the
				// result is "m2". Names not starting with "m" pass on the text before the first
				// "-".
				string name = selectedRow.Name.Substring(0, selectedRow.Name.IndexOf("-"));

                if (name.StartsWith("m"))
                {
                    string[] parts = name.Split('m');
                    name ="m" + (int.Parse(parts[1]) - 1).ToString();
                }

                try
				{
					repo.LoadFromSingleFile(dlg.FileName, name);
					// Selects the row again by its original name after the repository has loaded
					// the file.
					SelectedMsg = Msgs.FirstOrDefault(c => c.Name == selectedRow.Name);
				}
				catch 
				{
					ErrorWindow.ShowDialogStatic(_mainWindow, LnApp.AppName, AppStrings.InvalidFile, string.Format("{0}: {1}", AppStrings.InvalidFile, dlg.SafeFileName));
				}
			}
		}

		private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		public static string FormatTime(TimeSpan ts)
		{
			// Only minutes and seconds are shown, so hours are dropped. A negative span has
			// negative parts, so the absolute values are shown behind a "-" prefix.
			return (ts < TimeSpan.Zero ? "-" : "") + string.Format(TIME_FORMAT, Math.Abs(ts.Minutes), Math.Abs(ts.Seconds));
		}
	}
}
