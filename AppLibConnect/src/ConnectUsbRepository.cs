/*
 * Persists USB connection settings in one file. Only the ConnectSecureUsb object is serialized,
 * and the ConnectUsb wrapper built around it in the constructor is re-pointed at the loaded object
 * after each load. Dispose saves only after LoadFromFile has run, and the RepositoryBase overloads
 * throw NotSupportedException.
 */
using System;
using AppLib.Annotations;

namespace AppLib.Connect
{
    public class ConnectUsbRepository : RepositoryBase
    {
        private ConnectSecureUsb _secureUsb;
        private string _fileName = null;
        private bool IsValid = false;

        private ConnectUsb _connectUsb;
        public ConnectUsb ConnectUsb
        {
            get{return _connectUsb;}
        }

        public event Action Loaded;

        public ConnectUsbRepository([NotNull] string fileName)
        {
            if (fileName == null) throw new ArgumentNullException("fileName");
            _fileName = fileName;

            // Both objects exist from construction, so ConnectUsb can be read before any load.
            _secureUsb = new ConnectSecureUsb();
            _connectUsb = new ConnectUsb(_secureUsb);
        }

        public bool SaveToFile()
        {
            return Serializer.Serialize(typeof(ConnectSecureUsb), _fileName, _secureUsb);
        }

        public bool LoadFromFile()
        {
            IsValid = true;
            bool result = Serializer.Deserialize(_fileName, ref _secureUsb);

            // Needed because Deserialize takes the field by ref and can assign a new instance,
            // which the wrapper would otherwise not see.
            _connectUsb.SetUsb(_secureUsb);

            if (Loaded != null) Loaded();
            return result;
        }

        public override void Dispose()
        {
            if (IsValid)
            {
                SaveToFile();
            }
        }

        public override void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            throw new NotSupportedException();
        }

        public override void SaveToDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            throw new NotSupportedException();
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
