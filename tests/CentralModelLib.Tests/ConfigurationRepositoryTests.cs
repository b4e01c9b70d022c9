/*
 * Drives ConfigurationRepository against the unit fixture. Each test loads the unit's identity
 * with DeviceInfoRepositoryTests.Load, then NewCfg stores an XSD schema and its CRC32 in a new
 * CfgDb and has the repository build a configuration from that schema. The tests change option
 * values and check what SaveToDevice writes into the unit's files and what SaveToFile packs into a
 * zip. They also check how a switch to the unit's newer schema is reported and applied, and how
 * values are checked against schema limits. The schemas are plain strings built by MakeSchema and
 * Option.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using AppLib;
using AppLib.Cfg;
using CentralModelLib.Model;
using CentralModelLib.Repository;
using Xunit;

namespace CentralModelLib.Tests
{
    /// <summary>
    /// Loading a configuration from the unit or from a .cfg file ends in WPF's dispatcher, which
    /// Mono lacks; these tests start from a schema the program already knows, as NewCfg does.
    /// </summary>
    [Collection("Unit")]
    public class ConfigurationRepositoryTests
    {
        /// <summary>
        /// The unit's own schema, version 2.5.31; Load writes it as the unit's /cfg/settings.xsd,
        /// so its CRC is the one the device info reports. Compared with OldSchema, Volume's maximum
        /// is 8 instead of 10, _012 is gone and _014 is new.
        /// </summary>
        public static readonly string Schema = MakeSchema("2.5.31",
            Option("_011", "Volume", "typedef_int32", "<xs:attribute name=\"value\" default=\"5\"><xs:simpleType><xs:restriction base=\"xs:long\"><xs:minInclusive value=\"0\" /><xs:maxInclusive value=\"8\" /></xs:restriction></xs:simpleType></xs:attribute>") +
            Option("_013", "Calls", "typedef_int32", "<xs:attribute name=\"enum_values\" type=\"xs:string\" default=\"(off:0,on:1)\" /><xs:attribute name=\"value\" type=\"xs:string\" default=\"1\" />") +
            Option("_014", "Rings", "typedef_int32", "<xs:attribute name=\"value\" type=\"xs:long\" default=\"3\" />"));

        /// <summary>
        /// The schema NewCfg uses by default, version 2.4.0; its differences from Schema are what
        /// the conversion test expects to see reported.
        /// </summary>
        private static readonly string OldSchema = MakeSchema("2.4.0",
            Option("_011", "Volume", "typedef_int32", "<xs:attribute name=\"value\" default=\"5\"><xs:simpleType><xs:restriction base=\"xs:long\"><xs:minInclusive value=\"0\" /><xs:maxInclusive value=\"10\" /></xs:restriction></xs:simpleType></xs:attribute>") +
            Option("_012", "Unit name", "typedef_string", "<xs:attribute name=\"value\" default=\"lift\"><xs:simpleType><xs:restriction base=\"xs:string\"><xs:maxLength value=\"8\" /></xs:restriction></xs:simpleType></xs:attribute>") +
            Option("_013", "Calls", "typedef_int32", "<xs:attribute name=\"enum_values\" type=\"xs:string\" default=\"(off:0,on:1)\" /><xs:attribute name=\"value\" type=\"xs:string\" default=\"1\" />"));

        /// <summary>
        /// One option element: the code is the element name, the name attribute's default is the
        /// caption, and type points at one of MakeSchema's typedefs, followed by the given value
        /// markup. An enum_values attribute such as "(off:0,on:1)" makes the option an enum with
        /// the captions off and on, as the first test checks.
        /// </summary>
        private static string Option(string code, string name, string type, string value)
        {
            return "<xs:element name=\"" + code + "\"><xs:complexType><xs:attribute name=\"name\" type=\"xs:string\" default=\"" + name + "\" />" +
                "<xs:attribute name=\"type\" type=\"" + type + "\" />" + value + "</xs:complexType></xs:element>";
        }

        /// <summary>
        /// Declares the three typedef simple types, puts the options under xs:all inside
        /// LN2Database, and fixes the version attribute, which the repository reads back as
        /// Configuration.Version.
        /// </summary>
        private static string MakeSchema(string version, string options)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">" +
                "<xs:simpleType name=\"typedef_int32\"><xs:restriction base=\"xs:string\" /></xs:simpleType>" +
                "<xs:simpleType name=\"typedef_string\"><xs:restriction base=\"xs:string\" /></xs:simpleType>" +
                "<xs:simpleType name=\"typedef_password\"><xs:restriction base=\"xs:string\" /></xs:simpleType>" +
                "<xs:element name=\"LN2Database\"><xs:complexType><xs:all>" + options + "</xs:all>" +
                "<xs:attribute name=\"version\" type=\"xs:string\" fixed=\"" + version + "\" /></xs:complexType></xs:element></xs:schema>";
        }

        private readonly UnitFixture _unit;
        /// <summary>
        /// Set by each NewCfg call, so that SetSchema can later replace the schema in the same
        /// database.
        /// </summary>
        private CfgDb _db;

        public ConfigurationRepositoryTests(UnitFixture unit)
        {
            _unit = unit;
        }

        /// <summary>
        /// A repository as the service tool makes it, with a new configuration of the old schema.
        /// </summary>
        private ConfigurationRepository NewCfg(DeviceInfoRepository deviceInfo, INotificationsRepository notifications = null, string schema = null)
        {
            schema = schema ?? OldSchema;
            // A new folder under the fixture's Remote for each call, so no test reuses another's
            // database.
            _db = new CfgDb(Path.Combine(_unit.Remote, "pc-" + System.Guid.NewGuid().ToString("N")));
            // The CRC is computed over the same UTF-8 bytes that SetSchema stores.
            SetSchema(schema, CRC32.Compute(new MemoryStream(Encoding.UTF8.GetBytes(schema))));
            _unit.LnMain.RemoteHostSupportedDescription = "LIFT_IP";
            var repo = new ConfigurationRepository(_unit.LnMain, _db, deviceInfo, notifications ?? new LiftIPNotificationsRepository(), "liftip");
            repo.NewCfg();
            return repo;
        }

        private void SetSchema(string schema, uint crc)
        {
            _db.SetSchema(new MemoryStream(Encoding.UTF8.GetBytes(schema)), crc);
        }

        private static ConfigurationItem Option(ConfigurationRepository repo, string code)
        {
            // Single throws when the code is absent or appears twice, so a wrong option list fails
            // the test at this point.
            return repo.Configuration.Options.Single(o => o.Code == code);
        }

        [Fact]
        public void NewCfg_BuildsTheOptionsOfTheSchema()
        {
            var repo = NewCfg(DeviceInfoRepositoryTests.Load(_unit));

            Assert.Equal("2.4.0", repo.Configuration.Version);
            Assert.Equal(new[] { "_011", "_012", "_013" }, repo.Configuration.Options.Select(o => o.Code));
            var volume = Option(repo, "_011");
            Assert.Equal("Volume", volume.Name);
            Assert.Equal(SettingsType.IntegerType, volume.Type);
            // The default "5" of the value attribute comes back as the long 5, and the maximum of
            // 10 comes from OldSchema's maxInclusive.
            Assert.Equal(5L, volume.Value);
            Assert.Equal(10L, volume.Validator.MaxVal);
            var calls = Option(repo, "_013");
            Assert.Equal(SettingsType.EnumType, calls.Type);
            Assert.Equal(new[] { "off", "on" }, calls.EnumValues.Select(e => e.Caption));
            Assert.NotNull(repo.IOConfiguration);
        }

        [Fact]
        public void SaveToDevice_SendsTheSettingsAndTheNotificationsWithTheirScript()
        {
            var notifications = new LiftIPNotificationsRepository();
            var repo = NewCfg(DeviceInfoRepositoryTests.Load(_unit), notifications);
            Option(repo, "_011").Value = 7L;
            // A string with a markup character checks that the value is escaped on writing and
            // read back unchanged.
            Option(repo, "_012").Value = "a<b";
            var rescue = notifications.NotificationsConfiguration.Notifications[0];
            // Gives the first notification a StatusCall behaviour with the first status call its
            // type supports; the sent file is later expected to hold RescueEnd as its only
            // StatusCallId.
            rescue.Behaviours.Add(new IOBehaviorModel { Type = "StatusCall", StatusCallId = (int)NotificationModel.SupportedStatusCalls[rescue.TypeEnumValue][0] });
            // Deleted first, so finding the script afterwards shows this save wrote it.
            File.Delete(_unit.Local("/usr/notif.luc"));

            var result = _unit.Wait(repo.SaveToDevice);

            Assert.True(result.Success);
            var settings = XDocument.Load(_unit.Local("/cfg/settings.xmn")).Root;
            Assert.Equal("2.4.0", (string)settings.Attribute("version"));
            // The values in schema order: 7, the string read back unescaped, and _013's untouched
            // default of 1.
            Assert.Equal(new[] { "7", "a<b", "1" }, settings.Elements().Select(e => (string)e.Attribute("value")));
            var sent = XDocument.Load(_unit.Local("/cfg/notifications_settings.xml"));
            // Every one of the seven default notifications is sent, not just the one with a
            // behaviour.
            Assert.Equal(7, sent.Descendants("NotificationModel").Count());
            Assert.Equal(((int)luaLibCS.Generated.Enums.StatusCallEvent.RescueEnd).ToString(), sent.Descendants("StatusCallId").Single().Value);
            Assert.Contains("\"StatusCall\"", _unit.Read("/usr/notif.luc"));
            // Saving commits the values.
            Assert.Equal(7L, Option(repo, "_011").OldValue);
        }

        [Fact]
        public void SaveToFile_WritesTheCfgPackage()
        {
            var repo = NewCfg(DeviceInfoRepositoryTests.Load(_unit));
            Option(repo, "_011").Value = 9L;
            string file = Path.GetTempFileName();

            Assert.True(repo.SaveToFile(file));

            using (var archive = ZipFile.OpenRead(file))
            {
                // The entry order is checked exactly: schema, settings, I/O settings,
                // notifications, then the script version.
                Assert.Equal(new[] { "scheme.xsd", "/cfg/settings.xml", "/cfg/io_module_settings.xml", "/cfg/notifications_settings.xml", "/cfg/script_version.ver" },
                    archive.Entries.Select(e => e.FullName));
                var settings = XDocument.Load(archive.GetEntry("/cfg/settings.xml").Open()).Root;
                // The first element is _011, so it carries the 9 set above.
                Assert.Equal("9", (string)settings.Elements().First().Attribute("value"));
                using (var version = new StreamReader(archive.GetEntry("/cfg/script_version.ver").Open()))
                    Assert.Equal(luaLibCS.External.GetScriptVersion().ToString(), version.ReadToEnd());
            }
            File.Delete(file);
        }

        [Fact]
        public void SaveToFile_RefusesAnActivatedEmptyScriptAndLeavesTheFile()
        {
            var repo = NewCfg(DeviceInfoRepositoryTests.Load(_unit));
            // An activated script with no text is refused before anything is written, so the
            // existing file keeps its "earlier" content.
            repo.IOConfiguration.IOScript.IsActivated = true;
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "earlier");

            Assert.False(repo.SaveToFile(file));

            Assert.Equal("earlier", File.ReadAllText(file));
            File.Delete(file);
        }

        [Fact]
        public void NewCfg_HashesThePasswordsDefaultValue()
        {
            // A single-option schema whose option uses typedef_password, with a plain default of
            // 1234.
            var repo = NewCfg(DeviceInfoRepositoryTests.Load(_unit), schema: MakeSchema("2.5.0",
                Option("_020", "Password", "typedef_password", "<xs:attribute name=\"value\" type=\"xs:string\" default=\"1234\" />")));

            var password = Option(repo, "_020");
            Assert.Equal("1234", password.DefaultValue);
            // The default stays readable, and Hash holds the first 30 characters of ComputeHash of
            // it, the same form the password job sends to the unit.
            Assert.Equal(pclibCS.External.Externals.ComputeHash("1234").Substring(0, 30), password.Hash);
        }

        [Fact]
        public void TryConvertCfg_ReportsAndConvertCfgMakesTheChangesOfTheUnitsSchema()
        {
            var deviceInfo = DeviceInfoRepositoryTests.Load(_unit);
            var repo = NewCfg(deviceInfo);
            // Putting the unit's schema into the database under the CRC the unit reports makes it
            // differ from the configuration's 2.4.0 schema, so TryConvertCfg has changes to
            // report.
            SetSchema(Schema, deviceInfo.DeviceInfo.SchemeCrc);
            // 9 exceeds the new maximum of 8, giving TRUNCATION; _014 gives ADDED and _012 gives
            // REMOVED, in that checked order.
            Option(repo, "_011").Value = 9L;

            var report = repo.TryConvertCfg();

            Assert.Equal(new[] { ConfigurationConversionType.TRUNCATION, ConfigurationConversionType.ADDED, ConfigurationConversionType.REMOVED },
                report.Changes.Select(c => c.Type).ToArray());
            repo.ConvertCfg();
            Assert.Equal("2.5.31", repo.Configuration.Version);
            Assert.Equal(new[] { "_011", "_013", "_014" }, repo.Configuration.Options.Select(o => o.Code));
            // After conversion the 9 has been clipped to the new maximum of 8.
            Assert.Equal(8L, Option(repo, "_011").Value);
        }

        [Fact]
        public void VerifyScript_RefusesAnActivatedEmptyScriptAndCompilesAGivenOne()
        {
            var repo = NewCfg(DeviceInfoRepositoryTests.Load(_unit));
            repo.IOConfiguration.IOScript.IsActivated = true;

            Assert.Equal("Empty string", repo.VerifyScript());

            repo.IOConfiguration.IOScript.Script = "if input(1) then output(2, true) end";
            // A null result means the given script compiled without error.
            Assert.Null(repo.VerifyScript());
        }

        [Fact]
        public void ConfigurationItem_ReportsValuesOutsideTheSchemasLimits()
        {
            var repo = NewCfg(DeviceInfoRepositoryTests.Load(_unit));
            var volume = Option(repo, "_011");
            var name = Option(repo, "_012");

            Assert.Null(volume.Error);
            // 11 is above OldSchema's maximum of 10.
            volume.Value = 11L;
            Assert.Equal(SharedStrings.Resources.TooBig, volume.Error);
            // 15 characters against a maxLength of 8.
            name.Value = "too long a name";
            Assert.Equal(SharedStrings.Resources.TooLong, name.Error);
        }
    }
}
