/*
 * Checks that a message slot's view model reports the length of the WAV file at its path, and that
 * deleting it empties the slot. Four slots are made in a fresh temporary folder, and only the
 * fourth gets a recording. The view models are built after the file is written, so they can read
 * it.
 */
using System;
using System.IO;
using System.Linq;
using CentralModelLib.Model;
using NAudio.Wave;
using Xunit;

namespace CentralViewModelLib.Tests
{
    public class UserMsgTests
    {
        [Fact]
        public void Slots_ShowTheirRecordingLength()
        {
            // Slots as the repository names them, in a folder of this test's own (the
            // repository's folder is shared with the other test assemblies).
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "msgs-" + Guid.NewGuid().ToString("N"))).FullName;
            var slots = Enumerable.Range(0, 4).Select(i => new UserMsg("m" + i, Path.Combine(folder, "m" + i + ".wav"))).ToList();
            var slot = slots[3];
            using (var writer = new WaveFileWriter(slot.Path, UserMsg.WAVE_FORMAT))
                writer.Write(new byte[8000 * 2 * 65], 0, 8000 * 2 * 65);
            var msgs = slots.Select(m => new UserMsgViewModel(m)).ToList();

            var msg = msgs[3];
            Assert.Equal("m4", msg.Name.Substring(0, msg.Name.IndexOf("-")));
            Assert.False(msg.Empty);
            Assert.Equal(TimeSpan.FromSeconds(65), msg.Duration);
            Assert.True(msgs[0].Empty);
            Assert.Equal(TimeSpan.Zero, msgs[0].Duration);

            string changed = null;
            // Only the first property name raised is kept, so the Duration check below means
            // Duration is announced before any other property.
            msg.PropertyChanged += (s, e) => changed = changed ?? e.PropertyName;
            msg.Delete();
            Assert.True(msg.Empty);
            Assert.Equal(TimeSpan.Zero, msg.Duration);
            Assert.Equal("Duration", changed);
            Assert.False(File.Exists(slot.Path));
            Directory.Delete(folder, true);
        }
    }
}
