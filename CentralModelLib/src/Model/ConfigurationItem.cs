using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using AppLib.Cfg;
using SharedStrings;

namespace CentralModelLib.Model
{
    /// <summary>
    /// One option of the unit's settings: its schema definition (code, name, type, default, limits)
    /// and its value. The value is checked against the limits through IDataErrorInfo.
    /// </summary>
    public class ConfigurationItem : IDataErrorInfo
    {
        public ConfigurationItem(CentralUnitType unitType)
        {
            UnitType = unitType;
            IsVisible = true;
        }

        public CentralUnitType UnitType { get; private set; }

        /// <summary>
        /// Element name of the option in settings.xml, such as "_011".
        /// </summary>
        public string Code { get; set; }
        public string Name { get; set; }
        public string Group { get; set; }
        public string SubGroup { get; set; }
        public string ColumnName { get; set; }
        public SettingsType Type { get; set; }
        public bool IsVisible { get; set; }
        public string Interpr { get; set; }

        public object Value { get; set; }
        public object DefaultValue { get; set; }
        public bool IsDefaultValueVisible { get; set; }

        /// <summary>
        /// Value as last loaded or saved; Revert goes back to it.
        /// </summary>
        public object OldValue { get; set; }

        /// <summary>
        /// Stored hash of a password option, written when no new password was entered.
        /// </summary>
        public object Hash { get; set; }

        public List<IntegerTypeEnumItem> EnumValues { get; set; }
        public ConfigurationItemValidator Validator { get; set; }

        public string Error
        {
            get { return this["Value"]; }
        }

        /// <summary>
        /// The error of the value against the validator, or null; other properties have none.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName != "Value" || Validator == null)
                    return null;

                if (Type == SettingsType.TimeIntervalType)
                {
                    var interval = Value as DateTimeInterval;
                    return Validator.Required && (interval == null || !interval.StartValue.HasValue || !interval.EndValue.HasValue) ? Resources.Empty : null;
                }
                if (Value == null || Value is string && ((string)Value).Length == 0)
                    return Validator.Required && !(Type == SettingsType.PasswordType && Value == null) ? Resources.Empty : null;

                if (Value is long)
                {
                    long number = (long)Value;
                    if (Validator.MinVal.HasValue && number < Validator.MinVal.Value)
                        return Resources.TooSmall;
                    if (Validator.MaxVal.HasValue && number > Validator.MaxVal.Value)
                        return Resources.TooBig;
                    return null;
                }

                string text = Value as string;
                if (text == null)
                    return null;
                if (Validator.MinLength.HasValue && text.Length < Validator.MinLength.Value)
                    return Resources.TooShort;
                if (Validator.MaxLength.HasValue && text.Length > Validator.MaxLength.Value)
                    return Resources.TooLong;
                if (Type == SettingsType.Ipv4Type && !ConfigurationItemValidator.ValidateIpAddress(text))
                    return Resources.WrongFormat;
                // Schema patterns match the whole value.
                if (!string.IsNullOrEmpty(Validator.RegExpr) && !Regex.IsMatch(text, "^(?:" + Validator.RegExpr + ")$"))
                    return Resources.WrongFormat;
                return null;
            }
        }

        /// <summary>
        /// Brings the value within the validator's limits: numbers to the nearest bound, text cut
        /// to the maximum length.
        /// </summary>
        public void truncateValue()
        {
            if (Validator == null)
                return;
            if (Value is long)
            {
                long number = (long)Value;
                if (Validator.MinVal.HasValue)
                    number = Math.Max(number, Validator.MinVal.Value);
                if (Validator.MaxVal.HasValue)
                    number = Math.Min(number, Validator.MaxVal.Value);
                Value = number;
            }
            else if (Value is string && Validator.MaxLength.HasValue && ((string)Value).Length > Validator.MaxLength.Value)
            {
                Value = ((string)Value).Substring(0, (int)Validator.MaxLength.Value);
            }
        }
    }
}
