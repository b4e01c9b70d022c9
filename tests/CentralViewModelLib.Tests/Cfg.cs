/*
 * Builds XSD schemas of test options in memory and turns them into a ConfigurationRepository bound
 * to the fixture's connection. Option writes one xs:element per option, whose name and value
 * attribute defaults carry the code and the starting value. New wraps those elements in an
 * LN2Database schema fixed at version 2.5.0 and stores it with its CRC32 in a CfgDb under the
 * fixture's temp folder. It then calls NewCfg, so Configuration.Options is filled from the schema.
 */
using System.IO;
using System.Text;
using AppLib;
using AppLib.Cfg;
using CentralModelLib.Model;
using CentralModelLib.Repository;
using CentralModelLib.Tests;

namespace CentralViewModelLib.Tests
{
    /// <summary>
    /// A configuration repository as the service tool makes it, with a new configuration of a
    /// schema the program already knows.
    /// </summary>
    public static class Cfg
    {
        /// <summary>
        /// Only typedef_int32 gets an xs:long value attribute; every other type, int64 included,
        /// keeps its value as xs:string. For example, Option("_011", "typedef_int32", "5") gives an
        /// element _011 whose name and value default to _011 and 5.
        /// </summary>
        public static string Option(string code, string type, string value)
        {
            return "<xs:element name=\"" + code + "\"><xs:complexType><xs:attribute name=\"name\" type=\"xs:string\" default=\"" + code + "\" />" +
                "<xs:attribute name=\"type\" type=\"" + type + "\" />" +
                "<xs:attribute name=\"value\" type=\"" + (type == "typedef_int32" ? "xs:long" : "xs:string") + "\" default=\"" + value + "\" /></xs:complexType></xs:element>";
        }

        public static ConfigurationRepository New(UnitFixture unit, string options)
        {
            // The four typedef simple types are plain string restrictions, declared so the option
            // attributes can refer to them by name.
            string schema = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">" +
                "<xs:simpleType name=\"typedef_int32\"><xs:restriction base=\"xs:string\" /></xs:simpleType>" +
                "<xs:simpleType name=\"typedef_int64\"><xs:restriction base=\"xs:string\" /></xs:simpleType>" +
                "<xs:simpleType name=\"typedef_string\"><xs:restriction base=\"xs:string\" /></xs:simpleType>" +
                "<xs:simpleType name=\"typedef_ipv4\"><xs:restriction base=\"xs:string\" /></xs:simpleType>" +
                "<xs:element name=\"LN2Database\"><xs:complexType><xs:all>" + options + "</xs:all>" +
                "<xs:attribute name=\"version\" type=\"xs:string\" fixed=\"2.5.0\" /></xs:complexType></xs:element></xs:schema>";
            // A new GUID folder per call keeps databases made by different tests apart, and
            // Dispose removes it along with the fixture's Remote folder.
            var db = new CfgDb(Path.Combine(unit.Remote, "pc-" + System.Guid.NewGuid().ToString("N")));
            byte[] bytes = Encoding.UTF8.GetBytes(schema);
            // The same bytes go through two separate streams, one stored and one checksummed, so
            // neither read moves the other's position.
            db.SetSchema(new MemoryStream(bytes), CRC32.Compute(new MemoryStream(bytes)));
            unit.LnMain.RemoteHostSupportedDescription = "LIFT_IP";
            var repo = new ConfigurationRepository(unit.LnMain, db, new DeviceInfoRepository("LiftIP", CentralUnitType.EasyDriveNT, false),
                new LiftIPNotificationsRepository(), "liftip");
            repo.NewCfg();
            return repo;
        }
    }
}
