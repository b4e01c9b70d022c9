/*
 * Checks that a CfgDb folder stores XML schemas keyed by version and CRC32 and finds them again
 * from a fresh instance. Store computes the checksum, rewinds the stream and hands it over, and
 * the test then reopens the folder to look schemas up by exact pair, by version alone and by
 * newest version.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Schema;
using AppLib.Cfg;
using Xunit;

namespace AppLib.Tests
{
    public class CfgDbTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder under the temp path, so its stores never see
        /// another test's schemas.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        private static string Schema(string version)
        {
            return "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:element name=\"LN2Database\"><xs:complexType>"
                + "<xs:all><xs:element name=\"volume\" type=\"xs:int\"/></xs:all>"
                + "<xs:attribute name=\"version\" type=\"xs:string\" fixed=\"" + version + "\"/></xs:complexType></xs:element></xs:schema>";
        }

        private uint Store(CfgDb db, string version)
        {
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(Schema(version)));
            var crc = CRC32.Compute(stream);
            stream.Seek(0, SeekOrigin.Begin);
            db.SetSchema(stream, crc);
            // SetSchema has to leave the stream at the position it was given.
            Assert.Equal(0, stream.Position);
            return crc;
        }

        [Fact]
        public void StoredSchema_IsFoundByVersionAndCrc()
        {
            var crc = Store(new CfgDb(_folder), "1.9");
            Store(new CfgDb(_folder), "1.10");
            var db = new CfgDb(_folder);

            Assert.Equal(Schema("1.9"), new StreamReader(db.GetSchemaStream("1.9", crc)).ReadToEnd());
            Assert.Null(db.GetSchemaStream("1.10", crc));
            Assert.Null(db.GetSchema("1.9", crc + 1));
            uint found = 0;
            var schema = db.GetSchema("1.9", ref found);
            Assert.Equal(crc, found);
            Assert.IsType<XmlSchemaComplexType>(schema.Elements.Values.Cast<XmlSchemaElement>().Single().ElementSchemaType);
            // "1.10" wins over "1.9", so versions are compared by their numeric parts; as plain
            // text "1.9" would sort last.
            Assert.Equal("1.10", db.GetLatestVersion());
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }
    }
}
