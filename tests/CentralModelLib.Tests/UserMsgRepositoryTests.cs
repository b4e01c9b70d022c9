/*
 * Moves user messages through UserMsgRepository between the unit's /usr/msg folder, the
 * repository's local slots and a folder of the user's. The slots list messages by name with a
 * local Path whose file exists only when the slot holds audio, so the checks filter on
 * File.Exists. Saving, to the unit or to a folder, replaces the target's messages. Deleting
 * everything on the unit reports NO_MESSAGES once nothing is left.
 */
using System.IO;
using System.Linq;
using CentralModelLib.Repository;
using Xunit;

namespace CentralModelLib.Tests
{
    [Collection("Unit")]
    public class UserMsgRepositoryTests
    {
        private readonly UnitFixture _unit;

        public UserMsgRepositoryTests(UnitFixture unit)
        {
            _unit = unit;
        }

        [Fact]
        public void MessagesGoFromTheUnitToTheSlotsAndBack()
        {
            _unit.Write("/usr/msg/m0.wav", "first");
            _unit.Write("/usr/msg/m3.wav", "fourth");
            var repo = new UserMsgRepository();

            // LoadFromDevice is passed straight in as the start delegate. Its completion handler
            // carries Success and Info, and Info stays null when messages were found.
            var loaded = _unit.Wait(repo.LoadFromDevice);

            Assert.True(loaded.Success);
            Assert.Null(loaded.Info);
            Assert.Equal(new[] { "m0", "m3" }, repo.Messages.Where(m => File.Exists(m.Path)).Select(m => m.Name));
            Assert.Equal("fourth", File.ReadAllText(repo.Messages.Single(m => m.Name == "m3").Path));

            // Saving replaces the unit's messages: an emptied slot's message goes.
            File.Delete(repo.Messages.Single(m => m.Name == "m3").Path);
            // The unit's copy is changed so the next check proves the save wrote the slot's
            // content back over it.
            File.WriteAllText(_unit.Local("/usr/msg/m0.wav"), "old");
            Assert.True(_unit.Wait(repo.SaveToDevice).Success);
            Assert.Equal("first", _unit.Read("/usr/msg/m0.wav"));
            Assert.False(File.Exists(_unit.Local("/usr/msg/m3.wav")));

            // A folder of the user's is replaced the same way, and loads back.
            string folder = Directory.CreateDirectory(_unit.Local("/pc-msgs")).FullName;
            // A stale file with no matching filled slot must be gone after the save.
            File.WriteAllText(Path.Combine(folder, "m3.wav"), "stale");
            Assert.True(repo.SaveToFile(folder));
            Assert.Equal(new[] { "m0.wav" }, Directory.GetFiles(folder).Select(Path.GetFileName));
            repo.New();
            Assert.True(repo.LoadFromFile(folder));
            Assert.Equal(new[] { "m0" }, repo.Messages.Where(m => File.Exists(m.Path)).Select(m => m.Name));

            // The first delete succeeds; a second delete on the emptied unit, and a load after it,
            // both report NO_MESSAGES as their info.
            Assert.True(_unit.Wait<bool>(done => repo.DeleteAllMsgsInDevice((ok, info) => done(ok))));
            Assert.Equal(UserMsgRepository.NO_MESSAGES, _unit.Wait<string>(done => repo.DeleteAllMsgsInDevice((ok, info) => done(info))));
            Assert.Equal(UserMsgRepository.NO_MESSAGES, _unit.Wait(repo.LoadFromDevice).Info);
            repo.Delete();
        }
    }
}
