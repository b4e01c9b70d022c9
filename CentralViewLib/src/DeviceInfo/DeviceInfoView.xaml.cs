/*
 * Code-behind for a WPF page, plus the template selector and value converters its XAML bindings
 * use to show hardware blocks and audio unit status. The page constructor only loads its markup.
 * HwBlocksTemplateSelector picks a DataTemplate by view model type. The converters turn an object
 * into an enabled flag, a system error bit mask into a list of localized messages, and audio unit
 * state and type enums into localized labels. Every converter is one-way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SharedStrings;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using CentralModelLib.Model.RealTime;
using CentralViewModelLib.DeviceInfo;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using AppLib;
using System.Globalization;

namespace CentralViewLib.DeviceInfo
{
    /// <summary>
    /// Interaction logic for DeviceInfoView.xaml
    /// </summary>
    public partial class DeviceInfoView : Page
    {
        public DeviceInfoView()
        {
            // Loads the compiled XAML; without it the page has no controls and no bindings.
            InitializeComponent();
        }
    }

    public class NotNullEnabledConverter : IValueConverter
    {
        /// <summary>
        /// Any non-null value gives true and null gives false, so a bound control is enabled only
        /// while the source holds an object.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
                return true;
            else
                return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported; a TwoWay binding writing back through this or
            // any of the converters below would throw.
            throw new NotImplementedException();
        }
    }

    public class HwBlocksTemplateSelector: DataTemplateSelector
    {
        /// <summary>
        /// Checks run in order and the first matching type wins. An item of any other type gets
        /// null, so WPF falls back to its default presentation for it.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is CentralUnitViewModel)
                return CentralUnitTemplate;
            if (item is AudioUnitViewModel)
                return AudioUnitTemplate;
            if (item is ShaftViewModel)
            {
                // Shaft items pick between two templates by their Car2 flag: false gives
                // ShaftTemplate, true gives ShaftTemplate2.
                if (!(item as ShaftViewModel).Car2)
                    return ShaftTemplate;
                else
                    return ShaftTemplate2;
            }
            if (item is SplitterViewModel)
                return SplitterTemplate;
            if (item is ConnectionViewModel)
                return ConnectionTemplate;
            if (item is IOModuleViewModel)
                return IOModuleTemplate;
            return null;
        }

        /// <summary>
        /// These properties are meant to be set where the selector is declared; any left unset
        /// makes SelectTemplate return null for that item type.
        /// </summary>
        public DataTemplate CentralUnitTemplate { get; set; }
        public DataTemplate AudioUnitTemplate { get; set; }
        public DataTemplate ShaftTemplate { get; set; }
        public DataTemplate ShaftTemplate2 { get; set; }
        public DataTemplate SplitterTemplate { get; set; }
        public DataTemplate ConnectionTemplate { get; set; }
        public DataTemplate IOModuleTemplate { get; set; }
    }

    public class SysErrorFlagsConverterIP : IValueConverter
    {
        /// <summary>
        /// Pairs one bit of the system error mask with the localized message shown when that bit is
        /// set.
        /// </summary>
        private class ErrorDef
        {
            public RealTimeData.SYS_ERROR_FLAGS_LIP flag;
            public string error;
        }

        /// <summary>
        /// Array order sets the order of messages in the output. Being a static initializer, the
        /// resource strings are read once, when the type is first used, so a later UI culture
        /// change does not update them.
        /// </summary>
        private static ErrorDef[] errors = new ErrorDef[]
        {
            new ErrorDef { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYS_ERROR_FLAG_SYS_FILES_MISSING, error = global::SharedStrings.Resources.LN_SYS_ERROR_FLAG_SYS_FILES_MISSING},
            new ErrorDef { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYS_ERROR_FLAG_CONFIGURATION, error = global::SharedStrings.Resources.LN_SYS_ERROR_FLAG_CONFIGURATION},
            new ErrorDef { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYS_ERROR_FLAG_ETH_LINK_DOWN, error = global::SharedStrings.Resources.LIP_LN_SYS_ERROR_FLAG_LINK_DOWN},
            new ErrorDef { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYS_ERROR_FLAG_IP_UNAVAILABLE, error = global::SharedStrings.Resources.LIP_LN_SYS_ERROR_FLAG_IP_UNAVAILABLE},
            new ErrorDef { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYS_ERROR_FLAG_SELF_TEST_FAILED, error = global::SharedStrings.Resources.LN_SYS_ERROR_FLAG_AUDIO_SELFTEST},
            new ErrorDef { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYS_ERROR_FLAG_ALARM_BUTTON_STUCK, error = global::SharedStrings.Resources.LN_SYS_ERROR_FLAG_ALARM_BUTTON_STUCK},
            new ErrorDef { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYS_ERROR_FLAG_SIP_REGISTERED, error = global::SharedStrings.Resources.LIP_LN_SYS_ERROR_FLAG_SIP_REGISTATION},
            new ErrorDef { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYS_ERROR_FLAG_CHCK_CALL_NOT_RUN, error = global::SharedStrings.Resources.LN_SYS_ERROR_FLAG_CHCK_CALL_NOT_RUN},
            new ErrorDef { flag =  RealTimeData.SYS_ERROR_FLAGS_LIP.SYS_ERROR_FLAG_LIFT_SERVER_CONNECTION, error = global::SharedStrings.Resources.LIP_LN_SYS_ERROR_FLAG_LIFT_SERVER_CONNECTION}
        };


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed int of zero or more reaches GetError. Null, negative values and non-int
            // types all show DB_UNKNOWN, so through this path GetError never sees -1.
            if (value is int && (int)value > -1)
            {
                return GetError((int)value);
            }
            return SharedStrings.Resources.DB_UNKNOWN;
        }

        /// <summary>
        /// Zero means no errors and gives Ok; -1 gives an unknown hint. Otherwise each table flag
        /// whose bits overlap the mask adds its message plus a comma and a line break.
        /// </summary>
        public static string GetError(int flag)
        {
            var sb = new System.Text.StringBuilder();
            if (flag == 0)
                return SharedStrings.Resources.Ok;
            if (flag == -1)
                return SharedStrings.Resources.LiftsSurveillanceHintUnknown;
            foreach (var e in errors)
                if ((flag & (int)e.flag) > 0)
                    sb.AppendLine(e.error + ",");

            // Example: a mask matching two entries builds "A,\r\nB,\r\n". Environment.NewLine is
            // two characters on Windows, so cutting three removes the last comma and break,
            // leaving "A,\r\nB".
            string result = sb.ToString(); 
            // If no table flag matches the mask, the result is empty and is returned as is,
            // without trimming.
            if (result.Length > 0)
                result = result.Substring(0, result.Length - 3);
            
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class StateToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value is unboxed directly, so null or an incompatible boxed type throws instead
            // of falling through to Unknown.
            switch ((AudioUnitState)value)
            {
                case AudioUnitState.UNKNOWN: return SharedStrings.Resources.Unknown;
                // The plain and IP variants of each required state share one label, as do the two
                // in-call states further down.
                case AudioUnitState.REQUIRED_AND_MISSING:
                case AudioUnitState.REQUIRED_AND_MISSING_IP:
                    return SharedStrings.Resources.ReqAndMissing;
                case AudioUnitState.REQUIRED_AND_OK: return SharedStrings.Resources.ReqAndOk;
                case AudioUnitState.OK: return SharedStrings.Resources.Ok;
                case AudioUnitState.REQUIRED_AND_CONNECTED:
                case AudioUnitState.REQUIRED_AND_CONNECTED_IP:
                    return SharedStrings.Resources.RequiredAndConnected;
                case AudioUnitState.REQUIRED_AND_UPGRADING:
                case AudioUnitState.REQUIRED_AND_UPGRADING_IP:
                    return SharedStrings.Resources.RequiredAndUpgradin;
                case AudioUnitState.REQUIRED_AND_INCALL:
                case AudioUnitState.REQUIRED_AND_IN_CALL:
                    return SharedStrings.Resources.RequiredAndInCall;
                case AudioUnitState.CONNECTED: return SharedStrings.Resources.Connected;
                case AudioUnitState.UPGRADING: return SharedStrings.Resources.Upgrading;
                case AudioUnitState.READY: return SharedStrings.Resources.Ready;
                case AudioUnitState.IN_CALL: return SharedStrings.Resources.InCall;
                case AudioUnitState.REQUIRED_AND_READY: return SharedStrings.Resources.RequiredAndReady;
            }
            // Any state without a case, for example a value added to the enum later, is shown as
            // Unknown.
            return SharedStrings.Resources.Unknown; ;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class TypeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // As in StateToStringConverter, the value is unboxed directly; an unlisted type falls
            // through to Unknown below.
            switch ((AudioUnitType)value)
            {
                case AudioUnitType.CAMERA: return SharedStrings.Resources.Camera;
                case AudioUnitType.COMPACT: return SharedStrings.Resources.Compact;
                case AudioUnitType.INTERCOM: return SharedStrings.Resources.Intercom;
                case AudioUnitType.MACHINE_ROOM: return SharedStrings.Resources.MachineRoom;
                case AudioUnitType.SHAFT: return SharedStrings.Resources.Shaft;
                case AudioUnitType.SHAFT_ANTIVANDAL: return SharedStrings.Resources.ShaftAntivandal;
                case AudioUnitType.FIREMAN: return SharedStrings.Resources.Fireman;
                case AudioUnitType.FIREMAN_CAR: return SharedStrings.Resources.FiremanCar;
                case AudioUnitType.CAR: return SharedStrings.Resources.Car;
            }
            return SharedStrings.Resources.Unknown;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
