using System;
using System.IO;
using System.Linq;
using System.Xml.Schema;

namespace AppLib.Cfg
{
    /// <summary>
    /// Local store of the settings schemas (XSD) met so far, in the db folder of the program's
    /// settings folder, so that a configuration whose schema is known needs no download and a new
    /// one can be made offline. A schema is kept as &lt;version&gt;_&lt;crc&gt;.xsd, its version
    /// being the fixed (or default) value of the version attribute of its root element, else the
    /// version of xs:schema.
    /// </summary>
    public class CfgDb
    {
        private readonly string _folder;

        public CfgDb(string folder)
        {
            _folder = Path.Combine(folder, "db");
            Directory.CreateDirectory(_folder);
        }

        /// <summary>
        /// Stores the schema read from the stream's current position, and rewinds the stream to
        /// its start for the caller to read it again.
        /// </summary>
        public void SetSchema(Stream schema, uint crc)
        {
            var bytes = Utils.ReadFully(schema);
            schema.Seek(0, SeekOrigin.Begin);
            File.WriteAllBytes(FileName(VersionOf(Compile(new MemoryStream(bytes))), crc), bytes);
        }

        public void SetSchema(string schemaFileName, uint crc)
        {
            using (var file = File.OpenRead(schemaFileName))
            {
                SetSchema(file, crc);
            }
        }

        /// <summary>
        /// Null when no schema of this version and CRC is stored.
        /// </summary>
        public Stream GetSchemaStream(string version, uint crc)
        {
            var fileName = FileName(version, crc);
            return File.Exists(fileName) ? new MemoryStream(File.ReadAllBytes(fileName)) : null;
        }

        /// <summary>
        /// The compiled schema, or null when none of this version and CRC is stored.
        /// </summary>
        public XmlSchema GetSchema(string version, uint crc)
        {
            var stream = GetSchemaStream(version, crc);
            return stream == null ? null : Compile(stream);
        }

        /// <summary>
        /// Any stored schema of the version; crc receives its CRC. Null when there is none.
        /// </summary>
        public XmlSchema GetSchema(string version, ref uint crc)
        {
            var stored = Stored().FirstOrDefault(s => s.Item1 == version);
            if (stored == null)
            {
                return null;
            }
            crc = stored.Item2;
            return GetSchema(version, crc);
        }

        /// <summary>
        /// The highest stored version, compared part by part as numbers (1.10 after 1.9); null
        /// when the store is empty.
        /// </summary>
        public string GetLatestVersion()
        {
            return Stored().Select(s => s.Item1)
                .OrderBy(v => v.Split('.').Select(p => { int n; int.TryParse(p, out n); return n; }).ToArray(), new PartsComparer())
                .LastOrDefault();
        }

        private Tuple<string, uint>[] Stored()
        {
            return Directory.GetFiles(_folder, "*_*.xsd").Select(Path.GetFileNameWithoutExtension)
                .Select(name => Tuple.Create(name.Substring(0, name.LastIndexOf('_')),
                    Convert.ToUInt32(name.Substring(name.LastIndexOf('_') + 1), 16)))
                .ToArray();
        }

        private string FileName(string version, uint crc)
        {
            return Path.Combine(_folder, version + "_" + crc.ToString("x8") + ".xsd");
        }

        private static XmlSchema Compile(Stream stream)
        {
            var set = new XmlSchemaSet { XmlResolver = null };
            set.Add(XmlSchema.Read(stream, null));
            set.Compile();
            return set.Schemas().Cast<XmlSchema>().First();
        }

        private static string VersionOf(XmlSchema schema)
        {
            var root = schema.Elements.Values.Cast<XmlSchemaElement>().FirstOrDefault();
            var type = root == null ? null : root.ElementSchemaType as XmlSchemaComplexType;
            var attribute = type == null ? null : type.AttributeUses.Values.Cast<XmlSchemaAttribute>().FirstOrDefault(a => a.Name == "version");
            if (attribute != null && (attribute.FixedValue ?? attribute.DefaultValue) != null)
            {
                return attribute.FixedValue ?? attribute.DefaultValue;
            }
            return schema.Version ?? "";
        }

        private class PartsComparer : System.Collections.Generic.IComparer<int[]>
        {
            public int Compare(int[] x, int[] y)
            {
                for (int i = 0; i < Math.Min(x.Length, y.Length); i++)
                {
                    if (x[i] != y[i])
                    {
                        return x[i].CompareTo(y[i]);
                    }
                }
                return x.Length.CompareTo(y.Length);
            }
        }
    }
}
