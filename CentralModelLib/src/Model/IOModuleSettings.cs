using System.Collections.Generic;

namespace CentralModelLib.Model
{
    /// <summary>
    /// The IO module settings of the unit (/cfg/io_module_settings.xml): the named actions, the
    /// modules with their inputs and outputs, and the user's own script.
    /// </summary>
    public class IOModuleSettings
    {
        public List<IOActionModel> IOActions { get; set; }
        public List<IOModuleModel> IOModules { get; set; }
        public IOScriptModel IOScript { get; set; }
    }
}
