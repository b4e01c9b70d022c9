using System;

namespace ServerViewModelLib
{
    public class StorageTreeViewItem : TreeViewItem
    {
        #region Private Fields
        private StorageTreeViewType _type;
        private StorageTreeViewState _state;
        private bool _hasError;
        #endregion

        #region Constuctor

        public StorageTreeViewItem(string name, StorageTreeViewType type)
        {
            _type = type;
            Name = name;

            IsExpanded = false;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The full path is built by walking up the parents. Below a drive (Root) node the name is
        /// appended with no separator, so a drive name is expected to end with its own separator;
        /// deeper levels add "\\". Every parent must be a StorageTreeViewItem, or the cast throws.
        /// </summary>
        public string StoragePath
        {
            get
            {
                if (Parent != null)
                {
                    if (((StorageTreeViewItem)Parent).Type == StorageTreeViewType.Root)
                    {
                        return (((StorageTreeViewItem)Parent)).StoragePath + Name;
                    }
                    else 
                        return (((StorageTreeViewItem)Parent)).StoragePath + "\\" + Name;
                }
                else
                    return Name;
            }
        }

        public StorageTreeViewType Type
        {
            get { return _type; }
            // Changing Type raises no change notification, so bindings on Type do not refresh.
            set
            {
                if (value != _type)
                {
                    _type = value;
                }
            }
        }

        public StorageTreeViewState State 
        {
            get { return _state; }
            set
            {
                if (value != _state)
                {
                    _state = value;
                    OnPropertyChanged("State");
                }
            }
        }

        public bool HasError
        {
            get { return _hasError; }
            set
            {
                if (value != _hasError)
                {
                    _hasError = value;
                    OnPropertyChanged("HasError");
                }
            }
        }
        #endregion
    }
}
