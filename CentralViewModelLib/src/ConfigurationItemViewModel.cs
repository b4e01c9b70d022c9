/*
 * Wraps one ConfigurationItem for WPF binding. It exposes the item's fields as change-notifying
 * properties and several typed views (number, enum entry, string, date, interval start and end) of
 * the single Value object. It also offers a command that restores the default and forwards
 * IDataErrorInfo validation to the item. Most typed setters write through Value, which stores into
 * the item and raises Value and Dirty; the interval setters instead change the stored interval in
 * place and raise Value themselves. Toggling Star records the item's Code in the application's
 * persisted star list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using AppLib;
using AppLib.Cfg;
using CentralModelLib.Model;
using SharedStrings;

namespace CentralViewModelLib
{
    public class ConfigurationItemViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Model object every property reads from and writes to; the constructor rejects null.
        /// </summary>
        private ConfigurationItem item;
        /// <summary>
        /// Created on first read of DefaultCommand and reused afterwards.
        /// </summary>
        private RelayCommand defaultCommand;
        /// <summary>
        /// Decides which resource key prefix Hint tries first.
        /// </summary>
        private CentralUnitType _unitType;

        public ConfigurationItem OptionItem
        {
            get { return item; }
            // Swapping the item leaves the view-model-owned star flag as it is, so bindings are
            // refreshed by name for each listed property rather than by rebuilding the view model.
            set
            {
                item = value;
                OnPropertyChanged("DefaultValueString");
                OnPropertyChanged("Code");
                OnPropertyChanged("Star");
                OnPropertyChanged("Group");
                OnPropertyChanged("SubGroup");
                OnPropertyChanged("ColumnName");
                OnPropertyChanged("Name");
                OnPropertyChanged("Type");
                OnPropertyChanged("Value");
                OnPropertyChanged("IsVisible");
                OnPropertyChanged("Interpr");
                OnPropertyChanged("Unit");
                OnPropertyChanged("DefaultValue");
                OnPropertyChanged("IsDefaultValueVisible");
                OnPropertyChanged("ValueNrMin");
                OnPropertyChanged("ValueNrMax");
                OnPropertyChanged("HintPrefix");
                OnPropertyChanged("Hint");
                OnPropertyChanged("ValueEnum");
                OnPropertyChanged("ValueNr");
                OnPropertyChanged("ValueString");
                OnPropertyChanged("ValueDateTime");
                OnPropertyChanged("ValueIntervalEnd");
                OnPropertyChanged("ValueIntervalStart");
                OnPropertyChanged("StringMaxLength");
            }
        }

        public ConfigurationItemViewModel(ConfigurationItem item, CentralUnitType unitType)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            _unitType = unitType;
            this.item = item;
        }

        public string Code
        {
            get
            {
                // Drops the first character and pads a three-character code with a leading zero,
                // so "A12" becomes "012" while "A123" becomes "123".
                return (item.Code.Length==3?"0":"") + item.Code.Substring(1);
            }
        }

        public int CodeInt
        {
            get{
                // Parses the normalized code, so "012" yields 12; a code with non-digits throws
                // FormatException.
                return int.Parse(Code);
            }
        }

        /// <summary>
        /// Star state held here rather than in the model item.
        /// </summary>
        bool star;

        public bool Star
        {
            get { return star; }
            set {
                if (star != value) {
                    star = value;
                    // Runs only on an actual change; value true or false is passed so the list
                    // adds or removes this Code.
                    AppLib.Settings.AppConfigProvider<CentralViewModelLib.ConfigAppData.ConfigData>.GetConfigData.StarList.AddOrRemove(Code, value);
                    this.OnPropertyChanged("Star");
                }
            }
        }

        public string Group
        {
            get { return item.Group; }
            set
            {
                // Same-value guard, repeated for the other string properties, keeps bindings from
                // receiving notifications when nothing changed.
                if (item.Group == value)
                    return;
                item.Group = value;
                OnPropertyChanged("Group");
            }
        }

        public string SubGroup
        {
            get { return item.SubGroup; }
            set
            {
                if (item.SubGroup == value)
                    return;
                item.SubGroup = value;
                OnPropertyChanged("SubGroup");
            }
        }

        public string ColumnName
        {
            get { return item.ColumnName; }
            set
            {
                if (item.ColumnName == value)
                    return;
                item.ColumnName = value;
                OnPropertyChanged("ColumnName");
            }
        }

        public string Name
        {
            get { return item.Name; }
            set
            {
                if (item.Name == value)
                    return;
                item.Name = value;
                OnPropertyChanged("Name");
            }
        }

        public SettingsType Type
        {
            get { return item.Type; }
            set
            {
                if (item.Type == value)
                    return;
                item.Type = value;
                OnPropertyChanged("Type");
            }
        }

        public object Value
        {
            get { return item.Value; }
            set
            {
                // The guard uses the current value's Equals, so when the stored value is null the
                // assignment and notifications always happen, even when null is assigned again.
                if (item.Value != null && item.Value.Equals(value))
                    return;
                item.Value = value;
                OnPropertyChanged("Value");
                // Dirty compares Value with DefaultValue, so it must be re-read whenever Value
                // changes.
                OnPropertyChanged("Dirty");
            }
        }

        public bool IsVisible
        {
            get { return item.IsVisible; }
        }

        public string Interpr
        {
            get { return item.Interpr; }
            set
            {
                if (item.Interpr == value)
                    return;
                item.Interpr = value;
                OnPropertyChanged("Interpr");
            }
        }

        public string Unit
        {
            get { return item.Interpr; }
        }

        public object DefaultValue
        {
            get { return item.DefaultValue; }
            set
            {
                if (item.DefaultValue != null && item.DefaultValue.Equals(value))
                    return;
                item.DefaultValue = value;
                OnPropertyChanged("DefaultValue");
            }
        }

        public bool IsDefaultValueVisible
        {
            get { return item.IsDefaultValueVisible; }
        }

        public long? ValueNrMin
        {
            get
            {
                // Limits apply only to the two plain integer types; every other type yields null,
                // leaving bound controls without a bound.
                if (Type == SettingsType.Integer || Type == SettingsType.UnsignedInteger)
                    return (long)item.Validator.MinVal;
                return null;
            }
        }

        public long? ValueNrMax
        {
            get
            {
                if (Type == SettingsType.Integer || Type == SettingsType.UnsignedInteger)
                    return (long)item.Validator.MaxVal;
                return null;
            }
        }

        private string HintPrefix
        {
            get
            {
                // Any unit type other than Standard looks for specialised hint keys first.
                if (_unitType != CentralUnitType.Standard)
                    return "liftIP_";
                return "";
            }
        }

        public string Hint
        {
            get
            {
                // For code "012" on a non-Standard unit this tries
                // "ConfigurationEditor_liftIP_012" and falls back to "ConfigurationEditor_012"
                // when that is null or empty; for Standard units both lookups use the same key.
                string hint = LocalizationResourceManager.Manager.GetString("ConfigurationEditor_" + HintPrefix + Code);
                if (!string.IsNullOrEmpty(hint))
                    return hint;
                return LocalizationResourceManager.Manager.GetString("ConfigurationEditor_" + Code);
            }
        }

        public string DefaultValueString
        {
            get
            {
                if (Value == null)
                    return string.Empty;

                // Formats DefaultValue according to the item's type: time intervals as start-end
                // in the short time format, dates with fixed day.month.year patterns, enums by
                // caption, and anything else by ToString.
                switch (Type)
                {
                    case SettingsType.TimeInterval:
                        return ((DateTimeInterval)DefaultValue).StartValue.Value.ToString(Resources.ShortTimeFormat) + "-" + ((DateTimeInterval)DefaultValue).EndValue.Value.ToString(Resources.ShortTimeFormat);
                    case SettingsType.DateTime:
                        return ((DateTime)DefaultValue).ToString("dd.MM.yyyy HH:mm:ss");
                    case SettingsType.Date:
                        return ((DateTime)DefaultValue).ToString("dd.MM.yyyy");
                    case SettingsType.Time:
                        return ((DateTime)DefaultValue).ToString("HH:mm:ss");
                    case SettingsType.IntegerEnum:
                        // Shows the caption of the enum entry whose number equals the default
                        // rather than the raw number.
                        return EnumValues.FirstOrDefault(x => x.Value == (long)DefaultValue).Caption;
                    default:
                        return DefaultValue.ToString();
                }
            }
        }

        public IntegerTypeEnumItem ValueEnum
        {
            get
            {
                if (item.EnumValues != null)
                {
                    // Linear scan for the entry whose number equals ValueNr; returns null when the
                    // item has no enum list or no entry matches.
                    foreach (IntegerTypeEnumItem enumItem in item.EnumValues)
                    {
                        if (enumItem.Value == ValueNr)
                            return enumItem;
                    }
                }
                return null;
            }
            set
            {
                if (item.EnumValues != null)
                {
                    // A number not present in the enum list is silently ignored, leaving Value
                    // unchanged.
                    IntegerTypeEnumItem match = item.EnumValues.FirstOrDefault(c => c.Value == value.Value);
                    if (match != null)
                        Value = value.Value;
                }
            }
        }

        public long ValueNr
        {
            get
            {
                // Non-numeric types and a null Value read as 0; for numeric types Value must hold
                // a boxed long, because unboxing requires the exact type.
                if ((Type != SettingsType.Integer && Type != SettingsType.IntegerEnum && Type != SettingsType.UnsignedInteger && Type != SettingsType.LongIntegerType) || Value == null)
                    return 0L;
                return (long)Value;
            }
            set { Value = value; }
        }

        public string ValueString
        {
            get
            {
                if (Value == null)
                    return null;
                // Works for every type since it just calls ToString; the setter stores the string
                // itself, with no conversion to the item's type.
                return Value.ToString();
            }
            set { Value = value; }
        }

        public DateTime? ValueDateTime
        {
            get
            {
                // Returns null for non-date types, and the as-cast also gives null if Value is not
                // a DateTime.
                if (Type != SettingsType.DateTime && Type != SettingsType.Date && Type != SettingsType.Time)
                    return null;
                return Value as DateTime?;
            }
            set { Value = value; }
        }

        public DateTime? ValueIntervalStart
        {
            get
            {
                if (Type != SettingsType.TimeInterval)
                    return null;
                return (Value as DateTimeInterval).StartValue;
            }
            // Changes the stored interval in place, so the Value setter never runs; Value is
            // raised here explicitly, while Dirty is not raised.
            set
            {
                if (Type != SettingsType.TimeInterval)
                    return;
                // Skips only when a start already exists and equals the new one; a missing start
                // is always overwritten.
                if (((DateTimeInterval)Value).StartValue.HasValue && ((DateTimeInterval)Value).StartValue.Equals(value))
                    return;
                ((DateTimeInterval)Value).StartValue = value;
                OnPropertyChanged("Value");
            }
        }

        public DateTime? ValueIntervalEnd
        {
            get
            {
                if (Type != SettingsType.TimeInterval)
                    return null;
                return (Value as DateTimeInterval).EndValue;
            }
            set
            {
                if (Type != SettingsType.TimeInterval)
                    return;
                // Same in-place update and guard as the start, applied to the end of the interval.
                if (((DateTimeInterval)Value).EndValue.HasValue && ((DateTimeInterval)Value).EndValue.Equals(value))
                    return;
                ((DateTimeInterval)Value).EndValue = value;
                OnPropertyChanged("Value");
            }
        }

        public int StringMaxLength
        {
            get
            {
                // A validator without a maximum length reports 0.
                if (!item.Validator.MaxLength.HasValue)
                    return 0;
                return (int)item.Validator.MaxLength.Value;
            }
        }

        public ICommand DefaultCommand
        {
            get
            {
                if (defaultCommand == null)
                {
                    // The command parameter is ignored; executing it restores the default.
                    defaultCommand = new RelayCommand(param => setDef(), "Default");
                }
                return defaultCommand;
            }
        }

        private void setDef()
        {
            // Time intervals get a clone of the default because the interval setters mutate the
            // stored object in place; sharing the instance would let later edits change
            // DefaultValue too.
            if (Type == SettingsType.TimeInterval)
            {
                Value = ((DateTimeInterval)DefaultValue).Clone();
                // The Value setter stays silent when the current value Equals the new one, so this
                // raise refreshes bindings regardless.
                OnPropertyChanged("Value");
            }
            else
            {
                Value = DefaultValue;
            }
            // The Value setter raises only Value and Dirty, so every typed view bound to the same
            // value is refreshed here.
            OnPropertyChanged("ValueString");
            OnPropertyChanged("ValueNr");
            OnPropertyChanged("ValueDateTime");
            OnPropertyChanged("ValueIntervalStart");
            OnPropertyChanged("ValueIntervalEnd");
            OnPropertyChanged("ValueEnum");
        }

        public List<IntegerTypeEnumItem> EnumValues
        {
            get { return item.EnumValues; }
        }

        public string Dirty
        {
            get
            {
                // Reports the clear text only when a non-null value Equals the default; a null
                // value always counts as dirty.
                if (item.Value != null)
                {
                    if (item.Value.Equals(item.DefaultValue))
                        return Resources.ConfigurationEditor_Clear;
                    return Resources.ConfigurationEditor_Dirty;
                }
                return Resources.ConfigurationEditor_Dirty;
            }
        }

        public string Error
        {
            get { return item.Error; }
        }

        public string this[string propertyName]
        {
            get
            {
                // Asks WPF to requery command CanExecute state each time a binding validates, so
                // commands track the current errors.
                CommandManager.InvalidateRequerySuggested();
                // ValueNr, ValueString, ValueEnum, ValueDateTime and the interval properties all
                // edit the one stored value, so they are validated under the single name "Value".
                if (propertyName.StartsWith("Value"))
                    propertyName = "Value";
                return item[propertyName];
            }
        }
    }
}
