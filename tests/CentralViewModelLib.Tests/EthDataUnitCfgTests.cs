/*
 * Tests the port forwarding rules of EthDataUnitCfgViewModel, whose PFwd rule view models read and
 * write options of the configuration repository. Rule r uses the options _15r0 to _15r5 for its
 * name, enabled flag, protocol, external port, internal IP and internal port. The rules bind only
 * when all five rules' options exist. They stay unbound once the view model is disposed.
 */
using System.Linq;
using CentralModelLib.Model;
using CentralModelLib.Tests;
using Xunit;

namespace CentralViewModelLib.Tests
{
    [Collection("Unit")]
    public class EthDataUnitCfgTests
    {
        private readonly UnitFixture _unit;

        public EthDataUnitCfgTests(UnitFixture unit)
        {
            _unit = unit;
        }

        private static string Rules(int count)
        {
            return string.Concat(Enumerable.Range(1, count).Select(r =>
                Cfg.Option("_15" + r + "0", "typedef_string", "rule" + r) +
                Cfg.Option("_15" + r + "1", "typedef_int32", "0") +
                Cfg.Option("_15" + r + "2", "typedef_int32", "0") +
                Cfg.Option("_15" + r + "3", "typedef_int32", "8000") +
                Cfg.Option("_15" + r + "4", "typedef_ipv4", "192.168.1." + r) +
                Cfg.Option("_15" + r + "5", "typedef_int32", "80")));
        }

        [Fact]
        public void Rules_ReadAndWriteTheirForwardingOptions()
        {
            var repo = Cfg.New(_unit, Rules(5));
            var vm = new EthDataUnitCfgViewModel(repo);

            Assert.True(vm.IsPFwdCfgPresent);
            // PFwd is zero-based, so index 1 is the rule built from the _152x options.
            var rule = vm.PFwd[1];
            Assert.Equal("rule2", rule.Name);
            Assert.Equal("192.168.1.2", rule.InternalIP);
            Assert.Equal(8000L, rule.ExternalPort);
            Assert.Equal(80L, rule.InternalPort);
            Assert.False(rule.Enabled);

            // Each setter writes straight into its option: enabled becomes 1, the protocol its
            // enum value and the port 2222. The next rule keeps its own address.
            rule.Enabled = true;
            rule.Protocol = EthDataUnitFPwdProtocol.UDP;
            rule.ExternalPort = 2222;
            Assert.Equal(1L, repo.Configuration.Options.Single(o => o.Code == "_1521").Value);
            Assert.Equal((long)EthDataUnitFPwdProtocol.UDP, repo.Configuration.Options.Single(o => o.Code == "_1522").Value);
            Assert.Equal(2222L, repo.Configuration.Options.Single(o => o.Code == "_1523").Value);
            Assert.Equal("192.168.1.3", vm.PFwd[2].InternalIP);
        }

        [Fact]
        public void InternalIP_IsChecked()
        {
            var rule = new EthDataUnitCfgViewModel(Cfg.New(_unit, Rules(5))).PFwd[0];

            Assert.Null(rule["InternalIP"]);
            // An empty address and one with an octet over 255 are both rejected with WrongFormat.
            rule.InternalIP = "";
            Assert.Equal(SharedStrings.Resources.WrongFormat, rule["InternalIP"]);
            rule.InternalIP = "192.168.300.1";
            Assert.Equal(SharedStrings.Resources.WrongFormat, rule["InternalIP"]);
            rule.InternalIP = "10.0.0.7";
            Assert.Null(rule["InternalIP"]);
            Assert.Null(rule["Name"]);
        }

        [Fact]
        public void Rules_StayUnboundWithoutAllFiveRules()
        {
            // With only four rules, IsPFwdCfgPresent is false and the rules read as defaults: no
            // name, TCP as the protocol, and no check on the address.
            var vm = new EthDataUnitCfgViewModel(Cfg.New(_unit, Rules(4)));

            Assert.False(vm.IsPFwdCfgPresent);
            var rule = vm.PFwd[0];
            Assert.Null(rule.Name);
            rule.InternalIP = "";
            Assert.Null(rule["InternalIP"]);
            Assert.Equal(EthDataUnitFPwdProtocol.TCP, rule.Protocol);
        }

        [Fact]
        public void Rules_StayUnboundWhenTheRepositoryChangesAfterDispose()
        {
            var repo = Cfg.New(_unit, Rules(5));
            var vm = new EthDataUnitCfgViewModel(repo);

            // After Dispose, the NewCfg that follows does not rebind the rules, so the first
            // rule's name reads null.
            vm.Dispose();
            repo.NewCfg();

            Assert.Null(vm.PFwd[0].Name);
        }
    }
}
