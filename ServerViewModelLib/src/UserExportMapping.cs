/*
 * Defines a CsvHelper class map for writing User records to CSV, giving each member its own column
 * header. Role and Lifts are turned into text by two custom converters: a role becomes its name,
 * and a lift collection becomes a comma-joined list of lift names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using serverModelLib.Model;

namespace ServerViewModelLib
{

    public class UserExportMapping : ClassMap<User>
    {
        public UserExportMapping()
        {
            // Columns follow the order mapped here, and some headers differ from the member names:
            // Name is written as LoginName and TelNum as ContactNum.
            Map(m => m.Name).Name("LoginName");
            Map(m => m.FirstName).Name("FirstName");
            Map(m => m.SurName).Name("SurName");
            Map(m => m.Description).Name("Description");
            Map(m => m.TelNum).Name("ContactNum");
            Map(m => m.Email).Name("Email");
            Map(m => m.Company).Name("Company");
            Map(m => m.Role).Name("Role").TypeConverter<RoleConverter>();
            Map(m => m.SIPServer).Name("SIPServer");
            Map(m => m.SIPRegistrar).Name("SIPRegistrar");
            Map(m => m.SIPDomain).Name("SIPDomain");
            Map(m => m.SIPUsername).Name("SIPUsername");
            Map(m => m.SIPPassword).Name("SIPPassword");
            Map(m => m.Lifts).Name("Lifts").TypeConverter<LiftConverter>();
        }
    }

    public class LiftConverter : ITypeConverter
    {
        public string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            // A value that is not a collection of LIFT, including null, yields null; two lifts
            // named A and B give "A,B", and an empty collection gives an empty string.
            ICollection<LIFT> lifts = value as ICollection<LIFT>;
            return lifts == null ? null : string.Join(",", lifts.Select(x=>x.name));
        }

        public object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData) {
            throw new NotImplementedException();
        }

        public bool CanConvertFrom(Type type) {
            throw new NotImplementedException();
        }

        public bool CanConvertTo(Type type) { return true; }
    }

    public class RoleConverter : ITypeConverter
    {
        public string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            // A null or non-ROLE value yields null instead of a role name.
            ROLE role = value as ROLE;
            return role == null ? null : role.name;
        }

        public object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData) {
            throw new NotImplementedException();
        }

        public bool CanConvertFrom(Type type) {
            throw new NotImplementedException();
        }

        public bool CanConvertTo(Type type) { return true; }
    }

}
