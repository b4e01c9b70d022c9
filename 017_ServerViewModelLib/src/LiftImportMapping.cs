using CsvHelper.Configuration;

namespace ServerViewModelLib
{
    /// <summary>
    /// Reads the columns that LiftExportMapping writes, by the same header names.
    /// </summary>
    public class LiftImportMapping : ClassMap<Lift>
    {
        public LiftImportMapping()
        {
            Map(m => m.AuthType).Name("AuthType");
            Map(m => m.TelNum).Name("ContactNum").TypeConverter<TelNumConverter>();
            Map(m => m.Type).Name("Type");
            Map(m => m.Name).Name("Name");
            Map(m => m.LiftId).Name("IntercomId");
            Map(m => m.Address).Name("Address");
            Map(m => m.Geocode).Name("Geocode");
            Map(m => m.Description).Name("Description");
            Map(m => m.CheckCallPeriodicity).Name("CheckCallPeriodicity");
            Map(m => m.CheckCallRespType).Name("CheckCallRespType").TypeConverter<CheckCallRespTypeConverter>();
            Map(m => m.AlarmCallRespType).Name("AlarmCallRespType");
            Map(m => m.Users).Name("Users").TypeConverter<UsersConverter>();
        }
    }
}
