/*
 * Runs the lift and user export and import mappings through CsvHelper with a semicolon delimiter,
 * each export feeding one import. Export writes records with a class map and can drop named
 * columns. Import reads the header and returns each record as a dictionary from header to text.
 * Entities are made in the repositories first, some through the server, so the exported view
 * models can reach their number, processor, users, role and lifts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CsvHelper;
using serverModelLib.Model;
using Xunit;
using static pclibCS.Generated.GeneratedTables;

namespace ServerViewModelLib.Tests
{
    /// <summary>
    /// The CSV export and import of LiftsViewModel and UsersViewModel, through their maps and
    /// converters and the reader and writer calls those methods make. The methods themselves also
    /// open WPF dialogs, which Mono cannot load.
    /// </summary>
    public class CsvTests : ServerHost
    {
        /// <summary>
        /// Writes the records with TMap registered and marks as ignored every member map whose
        /// names include one of the given columns. It returns the text decoded as UTF-8.
        /// </summary>
        private static string Export<TRecord, TMap>(IEnumerable<TRecord> records, params string[] ignored) where TMap : CsvHelper.Configuration.ClassMap
        {
            using (var stream = new MemoryStream())
            using (var writer = new StreamWriter(stream))
            using (var csv = new CsvWriter(writer, new CsvHelper.Configuration.Configuration() { Delimiter = ";" }))
            {
                csv.Configuration.RegisterClassMap<TMap>();
                // This is the map that RegisterClassMap just added for the record type.
                var map = csv.Configuration.Maps[typeof(TRecord)];
                foreach (var column in ignored)
                    map.MemberMaps.Single(x => x.Data.Names.Contains(column)).Data.Ignore = true;
                csv.WriteRecords(records);
                // The StreamWriter is flushed so its buffered text reaches the memory stream
                // before the stream is read.
                writer.Flush();
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Reads the first line as the header, then each record into a dictionary keyed by header
        /// name, and reports the record count through count.
        /// </summary>
        private static List<Dictionary<string, string>> Import<TMap>(string text, out int count) where TMap : CsvHelper.Configuration.ClassMap
        {
            var rows = new List<Dictionary<string, string>>();
            using (var reader = new CsvReader(new StringReader(text), new CsvHelper.Configuration.Configuration() { Delimiter = ";" }))
            {
                reader.Configuration.RegisterClassMap<TMap>();
                reader.Read(); reader.ReadHeader();
                while (reader.Read())
                    rows.Add(reader.Context.HeaderRecord.ToDictionary(h => h, h => reader.GetField<string>(h)));
                // Row counts the header, every record and the final Read that returns false. With
                // two records the test expects 2, which comes from a Row of 4.
                count = reader.Context.Row - 2;
            }
            return rows;
        }

        [Fact]
        public void Lifts_ExportedThenImported_KeepTheirColumns()
        {
            var row = NewRow<GenDbCHECKING_CALL_PROCESSOR>();
            var processorName = NewName();
            row.name = Text(processorName, row.name.Length);
            ServerSave(pclibCS.External.ELnCRUDType.Create, GenTABLE_TYPE.CHECKING_CALL_PROCESSOR, row);
            WaitFor(() => Repo<CHECKING_CALL_PROCESSOR>().Items.Any(p => p.name == processorName));
            var processor = On(() => Repo<CHECKING_CALL_PROCESSOR>().Items.Single(p => p.name == processorName));
            // The processor's name and the alarm evaluate type are what the export writes in the
            // two response-type columns.
            var telNum = NewEntity<LIFT_TEL_NUM>(t => { t.tel_num = NewName(); t.checking_call_periodicity = 6; t.lift_checking_call_resp_type = processor.name; t.lift_alarm_call_resp_type = GenALARM_CALL_EVALUATE_TYPE.DB_P100; });
            var user = NewEntity<USER>(u => { u.username = NewName(); u.password = "secret"; });
            var lifts = On(() => Enumerable.Range(0, 2).Select(i =>
            {
                var entity = Repo<LIFT>().New();
                entity.password = "2n";
                entity.tel_num = telNum;
                entity.lift_type = GenLIFT_TYPE.DB_2N_HELIOS;
                entity.users.Add(user);
                // The description holds the delimiter, so it must be quoted on export to come back
                // whole.
                return new Lift(entity) { Name = NewName(), Address = "Main street " + i, LiftId = "id" + i, Description = "a;b" };
            }).ToList());

            // Users is dropped here to check that an ignored column leaves the header.
            var text = On(() => Export<Lift, LiftExportMapping>(lifts, "Users"));
            int count;
            var rows = Import<LiftImportMapping>(text, out count);

            Assert.Equal(2, count);
            Assert.DoesNotContain("Users", rows[0].Keys);
            Assert.Equal(lifts[1].Name, rows[1]["Name"]);
            // LiftId is written under the IntercomId column.
            Assert.Equal("id1", rows[1]["IntercomId"]);
            Assert.Equal("a;b", rows[1]["Description"]);
            Assert.Equal(telNum.tel_num, rows[1]["ContactNum"]);
            // Enum values are written by name.
            Assert.Equal("DB_2N_HELIOS", rows[1]["Type"]);
            Assert.Equal("6", rows[1]["CheckCallPeriodicity"]);
            Assert.Equal(processor.name, rows[1]["CheckCallRespType"]);
            Assert.Equal("DB_P100", rows[1]["AlarmCallRespType"]);

            // Exported again with no column ignored, the Users column carries the user names.
            rows = Import<LiftImportMapping>(On(() => Export<Lift, LiftExportMapping>(lifts)), out count);
            Assert.Equal(user.username, rows[0]["Users"]);
        }

        [Fact]
        public void Users_ExportedThenImported_KeepTheirColumns()
        {
            var role = NewEntity<ROLE>(r => r.name = NewName());
            var lift = NewEntity<LIFT>(l => { l.name = NewName(); l.password = "2n"; });
            var user = On(() =>
            {
                var entity = Repo<USER>().New();
                entity.role = role;
                entity.lifts.Add(lift);
                return new User(entity, User.UserState.New) { Name = NewName(), FirstName = "Anna", SurName = "Novak", Email = "anna@example.com", SIPServer = "sip.example.com" };
            });

            int count;
            var rows = Import<UserImportMapping>(On(() => Export<User, UserExportMapping>(new[] { user }, "SIPServer", "SIPRegistrar", "SIPDomain", "SIPUsername", "SIPPassword", "Lifts")), out count);
            Assert.Equal(1, count);
            // The ignored SIP and Lifts columns are gone, and the remaining columns keep this
            // order.
            Assert.Equal(new[] { "LoginName", "FirstName", "SurName", "Description", "ContactNum", "Email", "Company", "Role" }, rows[0].Keys.ToArray());
            Assert.Equal(user.Name, rows[0]["LoginName"]);
            Assert.Equal(role.name, rows[0]["Role"]);

            rows = Import<UserImportMapping>(On(() => Export<User, UserExportMapping>(new[] { user })), out count);
            // With nothing ignored, the SIP server and the lift names come back.
            Assert.Equal("sip.example.com", rows[0]["SIPServer"]);
            Assert.Equal(lift.name, rows[0]["Lifts"]);
        }
    }
}
