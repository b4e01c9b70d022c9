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

            var loaded = _unit.Wait(repo.LoadFromDevice);

            Assert.True(loaded.Success);
            Assert.Null(loaded.Info);
            Assert.Equal(new[] { "m0", "m3" }, repo.Messages.Where(m => File.Exists(m.Path)).Select(m => m.Name));
            Assert.Equal("fourth", File.ReadAllText(repo.Messages.Single(m => m.Name == "m3").Path));

            Directory.Delete(_unit.Local("/usr/msg"), true);
            Directory.CreateDirectory(_unit.Local("/usr/msg"));
            Assert.True(_unit.Wait(repo.SaveToDevice).Success);
            Assert.Equal("first", _unit.Read("/usr/msg/m0.wav"));

            Assert.True(_unit.Wait<bool>(done => repo.DeleteAllMsgsInDevice((ok, info) => done(ok))));
            Assert.Equal(UserMsgRepository.NO_MESSAGES, _unit.Wait<string>(done => repo.DeleteAllMsgsInDevice((ok, info) => done(info))));
            Assert.Equal(UserMsgRepository.NO_MESSAGES, _unit.Wait(repo.LoadFromDevice).Info);
            repo.Delete();
        }
    }
}
