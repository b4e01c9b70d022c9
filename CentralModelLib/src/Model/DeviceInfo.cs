using System;
using pclibCS.External;

namespace CentralModelLib.Model
{
    /// <summary>
    /// Identity and state of the connected unit as DeviceInfoRepository reads them from hwinfo.xml,
    /// the clock and the settings schema, together with the password fields being edited.
    /// </summary>
    public class DeviceInfo
    {
        public DeviceInfo(bool disableScripts)
        {
            DisableScripts = disableScripts;
            NewPassword = "";
            CurrentPassword = "";
        }

        public bool DisableScripts { get; private set; }
        public CentralUnitType UnitType { get; set; }

        public string SerialNumber { get; set; }
        public ELnVersion FwVersion { get; set; }
        public string VoiceMenuLanguage { get; set; }
        public string HwVersion { get; set; }
        public int ScriptVersion { get; set; }
        public string MacAddress { get; set; }

        public bool IsExtDataUnit { get; set; }
        public string ExtDataUnitHwVersion { get; set; }
        public DataUnits ExtDataUnitType { get; set; }

        /// <summary>
        /// CRC of the unit's settings schema (/cfg/settings.xsd).
        /// </summary>
        public uint SchemeCrc { get; set; }
        public DateTime? ActualDeviceTime { get; set; }

        public string NewPassword { get; set; }
        public string CurrentPassword { get; set; }
    }
}
