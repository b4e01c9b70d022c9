/*
 * Describes how Lift objects are written to CSV with CsvHelper. A class map names the column for
 * each member. Three members pass through custom converters that reduce a related object to a
 * single text value, and the rest use CsvHelper's default conversion for their type. Each
 * converter casts the incoming value with "as" and returns null when the value is null or of
 * another type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using serverModelLib.Model;
using CsvHelper.Configuration;
using CsvHelper;
using CsvHelper.TypeConversion;

using SharedStrings;

namespace ServerViewModelLib
{
    public class LiftExportMapping : ClassMap<Lift>
    {
        public LiftExportMapping()
        {
            Map(m => m.AuthType).Name("AuthType");
            // The ContactNum column holds only the number string of the LiftTelNum, through
            // TelNumConverter.
            Map(m => m.TelNum).Name("ContactNum").TypeConverter<TelNumConverter>();
            Map(m => m.Type).Name("Type");
            Map(m => m.Name).Name("Name");
            // The header differs from the member name: LiftId is written under IntercomId.
            Map(m => m.LiftId).Name("IntercomId");
            Map(m => m.Address).Name("Address");
            Map(m => m.Geocode).Name("Geocode");
            Map(m => m.Description).Name("Description");
            Map(m => m.CheckCallPeriodicity).Name("CheckCallPeriodicity");
            // The processor object is written by its name through CheckCallRespTypeConverter.
            Map(m => m.CheckCallRespType).Name("CheckCallRespType").TypeConverter<CheckCallRespTypeConverter>();
            // There is no converter here, unlike CheckCallRespType, so this value uses CsvHelper's
            // default conversion.
            Map(m => m.AlarmCallRespType).Name("AlarmCallRespType");
            Map(m => m.Users).Name("Users").TypeConverter<UsersConverter>();
        }
    }

    /// <summary>
    /// Writes a user collection as one field of comma-joined usernames. For example, users named a
    /// and b become "a,b".
    /// </summary>
    public class UsersConverter : ITypeConverter
    {
        public string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            var users = value as ICollection<USER>;
            // An empty collection gives an empty string from string.Join. A value that is not an
            // ICollection<USER> gives null.
            if (users != null)
            {
                return string.Join(",", users
                    .Select(x => x.username));
            }
            
            return null;
        }

        public object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            throw new NotImplementedException();
        }

        public bool CanConvertFrom(Type type)
        {
            throw new NotImplementedException();
        }

        public bool CanConvertTo(Type type)
        {
            return true;
        }
    }

    public class TelNumConverter : ITypeConverter
    {
        public string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            // Only the TelNum string of a LiftTelNum is written. Any other value, null included,
            // gives null.
            var tel = value as LiftTelNum;

            if (tel != null)
                return tel.TelNum;
            else
                return null;
        }

        public object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            throw new NotImplementedException();
        }

        public bool CanConvertFrom(Type type)
        {
            return true;
        }

        public bool CanConvertTo(Type type)
        {
            return true;
        }
    }

    public class CheckCallRespTypeConverter : ITypeConverter
    {
        public string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            // A CHECKING_CALL_PROCESSOR is written as its name. Any other value, null included,
            // gives null.
            var processor = value as CHECKING_CALL_PROCESSOR;

            if (processor != null)
                return processor.name;
            else
                return null;
        }

        public object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            throw new NotImplementedException();
        }

        public bool CanConvertFrom(Type type)
        {
            return true;
        }

        public bool CanConvertTo(Type type)
        {
            return true;
        }
    }
}
