using System;
using serverModelLib.Model;
using static pclibCS.Generated.GeneratedTables;

namespace ServerViewModelLib
{
    /// <summary>
    /// Wraps one FS_STORAGE row: the plans or firmware storage on the server's drives. Its
    /// transactions address files as "Id:name".
    /// </summary>
    public class Storage : IDisposable
    {
        private readonly FS_STORAGE _storageEntity;

        public Storage(FS_STORAGE storageEntity)
        {
            _storageEntity = storageEntity;
        }

        public FS_STORAGE StorageEntity { get { return _storageEntity; } }

        public uint Id { get { return _storageEntity.Id; } }

        public GenFS_STORAGE_TYPE StorageType
        {
            get { return _storageEntity.type; }
            set { _storageEntity.type = value; }
        }

        public long MaximumSize
        {
            get { return _storageEntity.maximum_size; }
            set { _storageEntity.maximum_size = value; }
        }

        public string Root
        {
            get { return _storageEntity.root; }
            set { _storageEntity.root = value; }
        }

        public string Path
        {
            get { return _storageEntity.path; }
            set { _storageEntity.path = value; }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// One file listed on a storage; FullName is its name there.
    /// </summary>
    public class StorageFile
    {
        public StorageFile(string name, uint size)
        {
            Name = name;
            Size = size;
        }

        public string Name { get; private set; }
        public uint Size { get; private set; }
        public string FullName { get { return Name; } }
    }
}
