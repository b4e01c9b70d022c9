/*
 * Saves a small settings class to a file with Serializer and loads it back through a ref
 * parameter. Also checks that a missing file or malformed XML makes Deserialize return false and
 * still hand back a new object with default members. Each test instance gets its own temporary
 * file from Path.GetTempFileName, and Dispose deletes it.
 */
using System;
using System.IO;
using Xunit;

namespace AppLib.Tests
{
    public class SerializerTests : IDisposable
    {
        private readonly string _file = Path.GetTempFileName();

        public class Settings
        {
            public string Name { get; set; }
            public int Port { get; set; }
        }

        [Fact]
        public void SavedObject_LoadsBack()
        {
            Assert.True(Serializer.Serialize<Settings>(_file, new Settings { Name = "main", Port = 7007 }));

            Settings loaded = null;
            Assert.True(Serializer.Deserialize(_file, ref loaded));

            Assert.Equal("main", loaded.Name);
            Assert.Equal(7007, loaded.Port);
        }

        [Fact]
        public void MissingOrUnreadableFile_LeavesANewObject()
        {
            // The object passed in is replaced rather than kept: Name was "old" here and comes
            // back null after the failed load.
            var old = new Settings { Name = "old" };
            Assert.False(Serializer.Deserialize(_file + ".missing", ref old));
            Assert.NotNull(old);
            Assert.Null(old.Name);

            // The root element is never closed and Port holds text, so reading fails; broken is
            // still set, with Port at its default of 0.
            File.WriteAllText(_file, "<Settings><Port>x</Port>");
            Settings broken = null;
            Assert.False(Serializer.Deserialize(_file, ref broken));
            Assert.Equal(0, broken.Port);
        }

        public void Dispose()
        {
            File.Delete(_file);
        }
    }
}
