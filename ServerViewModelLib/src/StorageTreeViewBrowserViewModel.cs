/*
 * Builds a folder tree of storage roots and lets the user add new folders and save them. Roots
 * come from the FS_ROOT repository at construction and through its change events. Each root or
 * expanded node is listed asynchronously by a FileList transaction whose completion callback
 * rebuilds that node's children. New folders wait in _newItems until SaveNewDirs sends one
 * CreateDir per folder in a parallel sequence, and failures are flagged per item and reported
 * together when the sequence ends. CheckIfTransRuning sets a flag that makes completion callbacks
 * ignore results while running sequences are canceled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using serverModelLib;
using serverModelLib.Model;
using AppLib;
using AppLib.ModalDialogs;
using pclibCS.External;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using SharedStrings;

namespace ServerViewModelLib
{
    public class StorageTreeViewBrowserViewModel : ViewModelBase
    {
        #region Members
        /// <summary>
        /// Stays null when no entity manager exists, which is why OnDispose checks it before
        /// unsubscribing.
        /// </summary>
        private IEntityRepository<FS_ROOT> _fsRootRepo;
        /// <summary>
        /// Folders created in the tree but not yet saved. Only these can be deleted, they survive a
        /// relisting of their parent, and SaveNewDirs sends them.
        /// </summary>
        private List<StorageTreeViewItem> _newItems;
        /// <summary>
        /// Set for the duration of CheckIfTransRuning so that listing and saving completion
        /// callbacks ignore results arriving while sequences are canceled.
        /// </summary>
        private bool _isCancelingInProgress = false;

        /// <summary>
        /// Sequences are added when started and not removed here, so cancellation walks all of them
        /// and skips completed ones.
        /// </summary>
        private List<Paralell> _listOfReadingParalellSeq;
        private List<Paralell> _listOfSavingParalellSeq;

        private ObservableCollection<StorageTreeViewItem> _items;
        private RelayCommand _deleteCmd;
        private StorageTreeViewItem _selectedItem;
        #endregion // Members

        #region Constructors
        public StorageTreeViewBrowserViewModel() {
            this._items = new ObservableCollection<StorageTreeViewItem>();
            this._newItems = new List<StorageTreeViewItem>();
            // The command is enabled whenever something is selected, but Delete only acts on
            // unsaved folders.
            this._deleteCmd = new RelayCommand(param => this.Delete(), param => this.CanDelete());
            this._listOfReadingParalellSeq = new List<Paralell>();
            this._listOfSavingParalellSeq = new List<Paralell>();
            // Without a manager no repository is attached, so the tree stays empty.
            if (EntityManagerProxy.Manager != null) {
                _fsRootRepo = EntityManagerProxy.Manager.GetRepository<FS_ROOT>();
                _fsRootRepo.Items.CollectionChanged += new NotifyCollectionChangedEventHandler(FsRootRepoItems_CollectionChanged);
                if (_fsRootRepo.Items.Count > 0) {
                    foreach (FS_ROOT root in _fsRootRepo.Items) {
                        // Roots are matched by drive name, so repeated drives in the repository
                        // produce a single node.
                        StorageTreeViewItem item = _items.FirstOrDefault(x => x.Name == root.drive);
                        if (item == null) {
                            StorageTreeViewItem newRoot = new StorageTreeViewItem(root.drive, StorageTreeViewType.Root);
                            _items.Add(newRoot);
                            GetStorages(newRoot);
                        }
                    }//foreach
                }//if
            }
        }

        protected override void OnDispose() {
            base.OnDispose();
            if (_fsRootRepo != null) {
                // A new delegate built from the same target and method compares equal, so this
                // detaches the handler attached in the constructor.
                _fsRootRepo.Items.CollectionChanged -= new NotifyCollectionChangedEventHandler(FsRootRepoItems_CollectionChanged);
            }
        }
        #endregion // Constructors

        #region Commands
        private bool CanDelete() {
            return (this._selectedItem != null);
        }

        private void Delete() { 
            // Listed or saved folders are not in _newItems, so deleting them does nothing. An
            // unsaved folder is removed from both the pending list and its parent's children.
            if (this._newItems.Contains(this._selectedItem)) {
                this._newItems.Remove(this._selectedItem);
                this._selectedItem.Parent.Items.Remove(this._selectedItem);                
            }
        }
        #endregion // Commands

        #region Private methods
        private void FsRootRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Add and Remove keep roots in sync by drive name; other actions, such as Reset, are
            // not handled.
            if (e.Action == NotifyCollectionChangedAction.Add) {
                foreach (FS_ROOT root in e.NewItems) {
                    StorageTreeViewItem item = _items.FirstOrDefault(x => x.Name == root.drive);
                    if (item == null) {
                        StorageTreeViewItem newRoot = new StorageTreeViewItem(root.drive, StorageTreeViewType.Root);
                        _items.Add(newRoot);
                        GetStorages(newRoot);
                    }
                }//foreach
            }
            if (e.Action == NotifyCollectionChangedAction.Remove) {
                foreach (FS_ROOT root in e.OldItems) {
                    StorageTreeViewItem item = _items.FirstOrDefault(x => x.Name == root.drive);
                    if (item != null) {
                        _items.Remove(item);
                    }
                }//foreach
            }
        }
        #endregion // Private methods

        #region StorageStructure
        private void GetStorages(StorageTreeViewItem storage) {
            // The callback receives only the transaction, so the FileList path is what lets it
            // find this node again.
            Paralell readingSeq = new Paralell(null, TransactionCompletedCallback, null, ReadingTransProgress);
            readingSeq.Add(new FileList(storage.StoragePath));
            readingSeq.RunBusyIndicator = false;
            readingSeq.Start();
            this._listOfReadingParalellSeq.Add(readingSeq);
        }

        private void ReadingTransProgress(TransactionCollBase collection, int progress) {
            // Progress below 100 keeps the flag set, and reaching 100 clears it.
            if (progress < 100) { ReadingIsInProgress = true; return; }
            ReadingIsInProgress = false;
        }

        private void TransactionCompletedCallback(Transaction trans, bool error, TransactionErrorSourceType source) {
            // A failed listing, or one finishing during cancellation, leaves the node's children
            // and state untouched.
            if (error || this._isCancelingInProgress) { return; }
            StorageTreeViewItem item = FindStorageByStoragePath(this._items, ((FileList)trans).Path);
            if (item != null) {
                if (trans.Data != null) {
                    // Children from an earlier listing are removed, but unsaved new folders are
                    // kept by reference, so relisting does not discard them. ToList is needed
                    // because the collection changes inside the loop.
                    foreach (IHierarchicalItem old in item.Items.Where(x => !this._newItems.Any(n => object.ReferenceEquals(n, x))).ToList()) {
                        item.Items.Remove(old);
                    }
                    foreach (ELnFileData data in (Array)trans.Data) {
                        // Only directories become children, and the "." and ".." entries are
                        // skipped.
                        if (data.Directory && data.name != "." && data.name != "..") {
                            item.Items.Add(new StorageTreeViewItem(data.name, StorageTreeViewType.Storage) { Parent = item });
                        }
                    }//foreach
                }
                // Initialized marks the node as listed, which FillExpandedStorage and CreateNewDir
                // require. It is set even when Data is null.
                item.State = StorageTreeViewState.Initialized;               
            }
            
        }

        /// <summary>
        /// Depth-first search that checks each node before its children and returns the first node
        /// whose StoragePath matches. It returns null for an empty path or when nothing matches.
        /// </summary>
        private StorageTreeViewItem FindStorageByStoragePath(IEnumerable<IHierarchicalItem> coll, string storagePath) {
            StorageTreeViewItem item = null;
            if (string.IsNullOrEmpty(storagePath)) { return null; }
            foreach (StorageTreeViewItem singleItem in coll) {
                // A match found in the previous sibling's subtree stops the loop here.
                if (item != null) { break; }
                if (singleItem.StoragePath == storagePath) {
                    item = singleItem;
                    break;
                }
                if (singleItem.Items.Count > 0) {
                    item = FindStorageByStoragePath(singleItem.Items, storagePath);
                }
            }
            return item;
        }

        public void FillExpandedStorage(StorageTreeViewItem storage) {
            // Expanding a listed node starts a listing for each of its children, so their children
            // are ready before the user expands one level deeper.
            if (storage.State == StorageTreeViewState.Initialized) {
                foreach (StorageTreeViewItem item in storage.Items) {
                    GetStorages(item);
                }
            }
        }

        public void CreateNewDir() {
            // Only a listed folder gets a new child, so the generated name is checked against its
            // real children.
            if (SelectedItem.State == StorageTreeViewState.Initialized) {                
                StorageTreeViewItem item = new StorageTreeViewItem(GetUniqueFolderName(SelectedItem.Items, Resources.NewFolder, 1), StorageTreeViewType.Storage);
                item.Parent = SelectedItem;
                item.State = StorageTreeViewState.Initialized;
                item.IsSelected = true;
                item.IsEditable = true;
                //Check Max Lenght
                if (item.StoragePath.Length > 247) {
                    // Over 247 characters the item is dropped after the notice. It has not yet
                    // been added to the parent or to _newItems.
                    new InformationWindow().ShowDialog(Application.Current.MainWindow, Resources.MaxLenght, Resources.MaxLenghtMessage, Resources.MaxLenghtInfo);
                    return;
                }                
                SelectedItem.Items.Add(item);
                this._newItems.Add(item);
                // Asks the view to scroll the new, selected, editable item into view.
                Messenger.Default.Send<BringItemIntoViewRequest>(new BringItemIntoViewRequest { Message = item });
            }
        }

        /// <summary>
        /// Tries name plus a space and idx, recursing with idx+1 on a clash. For example, if the
        /// children hold name+" 1" and name+" 2", it tries 1, then 2, and returns name+" 3".
        /// </summary>
        private string GetUniqueFolderName(IEnumerable<IHierarchicalItem> coll, string name, int idx) {
            string newName = name + " " + idx;
            if (coll.Any(x => x.Name == newName)) {
                idx++;
                newName = GetUniqueFolderName(coll, name, idx);
            }
            return newName;
        }

        /// <summary>
        /// Walks Parent links recursively and sets IsExpanded on every ancestor up to the root.
        /// </summary>
        private void ExpandParents(IHierarchicalItem item) {
            if (item.Parent != null) {
                item.Parent.IsExpanded = true;
                ExpandParents(item.Parent);
            }
        }

        public void SaveNewDirs() {
            if (this._newItems.Count > 0) {
                // One sequence per save holds a CreateDir for each pending folder. TransCompleted
                // flags failures, and AllTransCompleted reports them when the sequence ends.
                Paralell savingSeq = new Paralell(AllTransCompleted, TransCompleted, null, TransProgress);
                foreach (StorageTreeViewItem item in this._newItems) {
                    savingSeq.Add(new CreateDir(item.StoragePath));
                }
                savingSeq.RunBusyIndicator = false;
                savingSeq.Start();
                this._listOfSavingParalellSeq.Add(savingSeq);
            }            
        }

        private void TransProgress(TransactionCollBase collection, int progress) {
            if (progress < 100) { IsInProgress = true; return; }
            IsInProgress = false;
        }

        private void TransCompleted(Transaction tran, bool error, TransactionErrorSourceType source) {
            if (error) {
                CreateDir crDir = tran as CreateDir;
                if (error && crDir != null) {
                    // The failed transaction's path identifies the pending folder; Single expects
                    // exactly one pending folder with that path.
                    StorageTreeViewItem item = this._newItems.Single(x => x.StoragePath.Equals(crDir.Path));
                    item.HasError = true;
                }
            }
        }

        private void AllTransCompleted(TransactionCollBase coll) {
            // During cancellation nothing is reported here, and CheckIfTransRuning decides whether
            // to finish.
            if (this._isCancelingInProgress) { return; }
            FinishAllTransactions();
        }

        private void FinishAllTransactions() {
            // Failed folder names are joined with commas into a singular or plural message chosen
            // by count. A selected folder that failed is deselected before the selection is sent.
            if (this._newItems.Any(x => x.HasError)) {
                string folderList = string.Join(", ", this._newItems.Where(x => x.HasError).Select(x => x.Name));
                if (this._newItems.Count(x => x.HasError) == 1) {
                    new ErrorWindow().ShowDialog(Application.Current.MainWindow, Resources.FolderCreationHeader, Resources.FolderCreationMessageSingle + folderList, null);
                }
                else {
                    new ErrorWindow().ShowDialog(Application.Current.MainWindow, Resources.FolderCreationHeader, Resources.FolderCreationMessageMulti + folderList, null);
                }
                if (this._selectedItem != null && this._selectedItem.HasError) {
                    this.SelectedItem = null;
                }
            }
            // Sent whether or not any folder failed.
            Messenger.Default.Send<FinishActionRequest>(new FinishActionRequest { SelectedItem = this._selectedItem });
        }

        /// <summary>
        /// Returns false only when a save is running and the user declines to cancel it. Running
        /// listings are canceled in every case, and the flag blocks completion callbacks until the
        /// end.
        /// </summary>
        public bool CheckIfTransRuning() {
            this._isCancelingInProgress = true;
            bool retVal = true;
            if (IsInProgress) {
                if (new ConfirmWindow().ShowDialog(Application.Current.MainWindow, Resources.TransInProgress, Resources.TransInProgressQuestion, Resources.TransInProgressInfo).Value) {
                    retVal = true;
                    // Rechecked because the save may have completed while the dialog was open.
                    if (IsInProgress) {
                        this._listOfSavingParalellSeq.ForEach(tran => {
                            if (!tran.IsCompleted) { tran.Cancel(); }
                        });
                    }
                }
                else {
                    retVal = false;
                    // If the save finished while the dialog was open, AllTransCompleted skipped
                    // reporting because of the flag, so the reporting happens here.
                    if (!IsInProgress) {
                        FinishAllTransactions();
                    }
                }
            }

            if (ReadingIsInProgress) {
                this._listOfReadingParalellSeq.ForEach(tran => {
                    if (!tran.IsCompleted) { tran.Cancel(); }
                });
            }
            this._isCancelingInProgress = false;
            return retVal;
        }
        #endregion // StorageStructure

        #region Public Properties
        public ObservableCollection<StorageTreeViewItem> Items {
            get { return this._items; }
        }

        public RelayCommand DeleteCmd {
            get { return this._deleteCmd; }
        }

        public StorageTreeViewItem SelectedItem {
            get { return _selectedItem; }
            set {
                if (value != this._selectedItem) {
                    this._selectedItem = value;
                    OnPropertyChanged("SelectedItem");
                }
            }
        }

        /// <summary>
        /// Set by TransProgress and read by CheckIfTransRuning to decide whether to ask about a
        /// running save.
        /// </summary>
        public bool IsInProgress { get; private set; }

        public bool ReadingIsInProgress { get; private set; }

        /// <summary>
        /// Returns the live pending list itself, so changes through it affect what SaveNewDirs
        /// sends.
        /// </summary>
        public List<StorageTreeViewItem> NewDirs {
            get { return this._newItems; }
        }
        #endregion // Public Properties
    }//StorageTreeViewBrowserViewModel
}
