/*
 * Saves each Communicator settings repository to a file in a per-test temporary folder, then loads
 * it through a new repository on the same path, as the program does between runs. Some tests save
 * through SaveToFile and others rely on Dispose writing the file. The loaded values show which
 * fields are stored, which are encrypted and which fall back to defaults.
 */
using System;
using System.IO;
using AppLib;
using Communicator;
using Communicator.Repository;
using Tests.Shared;
using Xunit;

namespace Communicator.Tests
{
    /// <summary>
    /// The Communicator's own settings files: log-in, audio and the culture the program starts in,
    /// each saved and loaded through its repository as the program does.
    /// </summary>
    public class SettingsRepositoryTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "communicator-tests-" + Guid.NewGuid().ToString("N"));

        public SettingsRepositoryTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The delete is recursive, so the config files the test wrote go with the folder.
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void LoginIsSavedWithThePasswordEncryptedAndLoadedInPlainText()
        {
            var file = Path.Combine(_dir, "connect.config");
            var saved = new ConnectRepository(file);
            saved.Connect.UserName = "dispatcher1";
            saved.Connect.Address = "127.0.0.1";
            saved.Connect.Password = "lift-secret";
            saved.Connect.IsSavePassword = true;

            Assert.True(saved.SaveToFile());
            var text = File.ReadAllText(file);
            // The password is encrypted in the file, so its plain text never appears there, while
            // the user name is stored readable.
            Assert.DoesNotContain("lift-secret", text);
            Assert.Contains("dispatcher1", text);

            var loaded = new ConnectRepository(file);
            Assert.Equal("lift-secret", loaded.Connect.Password);
            Assert.Equal("127.0.0.1", loaded.Connect.Address);
            // The port was never set, so 7008 is the default that was written and read back.
            Assert.Equal(7008, loaded.Connect.Port);
        }

        [Fact]
        public void LoginWithoutFileOpensTheAdvancedSettingsWithAnEmptyPassword()
        {
            // No file exists at this path, so the repository starts from its defaults.
            var loaded = new ConnectRepository(Path.Combine(_dir, "missing.config"));

            Assert.Equal("", loaded.Connect.Password);
            Assert.True(loaded.Connect.IsAdvancedSettingsChecked);
            // The indexer is looked up by property name and gives a non-null result for Address on
            // a fresh login.
            Assert.NotNull(loaded.Connect["Address"]);
        }

        [Fact]
        public void LoginSavedAgainAtDisposeKeepsThePlainPassword()
        {
            var file = Path.Combine(_dir, "connect.config");
            var saved = new ConnectRepository(file);
            saved.Connect.Address = "127.0.0.1";
            saved.Connect.Password = "lift-secret";

            Assert.True(saved.SaveToFile());
            // Dispose saves again after SaveToFile. The password in memory must stay plain, and
            // the file must still decrypt to it.
            saved.Dispose();
            Assert.Equal("lift-secret", saved.Connect.Password);

            Assert.Equal("lift-secret", new ConnectRepository(file).Connect.Password);
        }

        [Fact]
        public void AudioSettingsAreSavedAndVolumesOutOfRangeLoadAsTheDefault()
        {
            var file = Path.Combine(_dir, "audio.config");
            var saved = new AudioSettingsRepository(file);
            saved.AudioSettings.RecordName = "Stand-in microphone";
            saved.AudioSettings.PlaybackName = "Stand-in speaker";
            saved.AudioSettings.PlaybackRingingName = "Stand-in ringer";
            // 300 is out of range for the speaker, so the next load gives the default 170, while
            // the microphone's 40 is kept.
            saved.AudioSettings.SpeakerVolume = 300;
            saved.AudioSettings.MicVolume = 40;
            // There is no SaveToFile call here, so Dispose is what writes the file.
            saved.Dispose();

            var loaded = new AudioSettingsRepository(file);
            Assert.Equal("Stand-in microphone", loaded.AudioSettings.RecordName);
            Assert.Equal("Stand-in speaker", loaded.AudioSettings.PlaybackName);
            Assert.Equal("Stand-in ringer", loaded.AudioSettings.PlaybackRingingName);
            Assert.Equal(170, loaded.AudioSettings.SpeakerVolume);
            Assert.Equal(40, loaded.AudioSettings.MicVolume);
        }

        [Fact]
        public void CultureIsSavedOnDisposeAndTheWindowStartsAtConnect()
        {
            var file = Path.Combine(_dir, "mainWindow.config");
            var lnMain = new LnMain(new TestTimers());
            var saved = new MainWindowRepository(file, lnMain);
            Assert.Equal("en-US", saved.MainWindow.CultureInfo);
            saved.MainWindow.CultureInfo = "cs-CZ";
            // The window state is set to Call but not stored, so the next load starts at Connect.
            saved.MainWindow.ActState = MainWindowState.Call;
            saved.Dispose();

            var loaded = new MainWindowRepository(file, lnMain);
            Assert.Equal("cs-CZ", loaded.MainWindow.CultureInfo);
            Assert.Equal(MainWindowState.Connect, loaded.MainWindow.ActState);
        }
    }
}
