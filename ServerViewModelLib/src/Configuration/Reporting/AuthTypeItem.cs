using static pclibCS.Generated.GeneratedTables;
using System;

namespace ServerViewModelLib.Configuration.Reporting
{
    /// <summary>
    /// Autorisierungsarten des SMTP Servers
    /// </summary>
    public class AuthTypeItem
    {
        /// <summary>
        /// Name der Autorisierung
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Enum der Autorisierung
        /// </summary>
        public GenSMTP_AUTH_TYPE Value { get; set; }
    }
}
