using System;
using AppLib.Annotations;

namespace AppLib.Connect
{
    /// <summary>
    /// Names of one meaning share one value.
    /// </summary>
    public enum ConnectType
    {
        Tcp,
        TCP = Tcp,
        Usb,
        USB = Usb,
    }

    /// <summary>
    /// The connect view's general choices: the link type and whether the device is monitored.
    /// </summary>
    [Serializable]
    public class ConnectSettings
    {
        public ConnectType Type { get; set; }
        public bool ActivateMonitor { get; set; }
    }

    /// <summary>
    /// Keeps ConnectSettings in one fixed file; like the other connect repositories it saves on
    /// Dispose once it was loaded.
    /// </summary>
    public class ConnectRepository : RepositoryBase
    {
        public ConnectSettings _connect = new ConnectSettings();
        private readonly string _fileName;
        private bool _loaded;

        public ConnectRepository([NotNull] string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName");
            _fileName = fileName;
        }

        public bool LoadFromFile()
        {
            _loaded = true;
            return Serializer.Deserialize(_fileName, ref _connect);
        }

        public bool SaveToFile()
        {
            return Serializer.Serialize(typeof(ConnectSettings), _fileName, _connect);
        }

        public override void Dispose()
        {
            if (_loaded)
            {
                SaveToFile();
            }
        }

        public override bool SaveToFile(string fileName)
        {
            throw new NotSupportedException();
        }

        public override bool LoadFromFile(string fileName)
        {
            throw new NotSupportedException();
        }
    }
}
