using System.IO;
using System.Linq;
using AppLib;
using AppLib.Settings;
using CentralModelLib.Model;
using pclibCS.External;

namespace CentralModelLib.Repository
{
    /// <summary>
    /// The log view's settings, kept in the program's settings folder; they can also be saved to
    /// and loaded from a file of the user's. Each log group named by the log format strings has
    /// its own entry.
    /// </summary>
    public class LnLogsSettingsRepository : RepositoryBase
    {
        private static readonly string _fileName = Path.Combine(CommonSettings.ProgramConfigCompanyAndProductAndAppPath, "lnLogsSettings.config");

        private LnLogsSettings _logsSettings;

        public LnLogsSettingsRepository()
        {
            FindWindow = new FindWindowSettings();
            Load(_fileName);
        }

        public LnLogsSettings LogsSettings
        {
            get { return _logsSettings; }
        }

        public FindWindowSettings FindWindow { get; private set; }

        /// <summary>
        /// Replaces the settings with the file's, or with the defaults when it cannot be read;
        /// listeners are told either way.
        /// </summary>
        public bool Load(string fileName)
        {
            bool success = Serializer.Deserialize(fileName, ref _logsSettings);
            _logsSettings._groupStrings = Externals.GetLogGroupIdNames(LnLogsRepository.FmtStrFileName) ?? new string[0];
            var groups = _logsSettings.GroupIds ?? new GroupIdItem[0];
            _logsSettings.GroupIds = _logsSettings._groupStrings
                .Select((name, i) => i < groups.Length ? groups[i] : new GroupIdItem { Group = name, Show = true, ForeColor = LnLogsSettings.DeserializeColor(_logsSettings.DefaultTextColor) })
                .ToArray();
            OnRepoChanged(new RepositoryResultEventArgs { Success = true });
            return success;
        }

        /// <summary>
        /// Saves to the program's settings folder.
        /// </summary>
        public bool Save()
        {
            return Save(_fileName);
        }

        public bool Save(string fileName)
        {
            return Serializer.Serialize(fileName, _logsSettings);
        }

        public override bool LoadFromFile(string fileName)
        {
            return Load(fileName);
        }

        public override bool SaveToFile(string fileName)
        {
            return Save(fileName);
        }

        public override void Dispose()
        {
            Save();
        }
    }
}
