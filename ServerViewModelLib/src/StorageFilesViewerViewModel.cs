/*
 * Lists the files of one storage and deletes the selected ones. GetFiles stores the storage id and
 * starts a file-list transaction, and its completion callback fills Files. DeleteCmd is enabled
 * while SelectedFiles is not empty. It queues one removal per selected file in a single sequence
 * using the stored id, so GetFiles must run first.
 */
using System;
using AppLib;
using pclibCS.External;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ServerViewModelLib
{
    public class StorageFilesViewerViewModel
    {
        private uint _storageId;

        public StorageFilesViewerViewModel()
        {
            _deleteCmd = new RelayCommand(param => DeleteSelectedFiles(), param => CanDelete());
        }

        private RelayCommand _deleteCmd;

        private ObservableCollection<StorageFile> _selectedFiles = new ObservableCollection<StorageFile>();
        private ObservableCollection<StorageFile> _files = new ObservableCollection<StorageFile>();

        /// <summary>
        /// Files is not cleared here, so a second call appends to the entries already listed.
        /// </summary>
        public void GetFiles(string path, uint storageId)
        {
            _storageId = storageId;
            Paralell files = new Paralell(null, new TransactionCollBase.TranCompletedEventHandler(TransactionCompletedCallback), null, null);
            files.Add(new FileList(path));
            files.RunBusyIndicator = false;
            files.Start();
        }

        private void TransactionCompletedCallback(Transaction trans, bool error, TransactionErrorSourceType source)
        {
            // On error nothing is added. Directory entries are skipped.
            if (error)
                return;

            if (trans.Data != null)
                foreach (ELnFileData fileData in (Array)(object)trans.Data)
                {
                    if (!fileData.Directory)
                        _files.Add(new StorageFile(fileData.name, fileData.size));
                }
        }

        public void DeleteSelectedFiles()
        {
            Sequence files = new Sequence();
            // A copy is iterated so that changes to SelectedFiles while Files shrinks cannot break
            // the loop.
            List<StorageFile> filesToRemove = new List<StorageFile>(SelectedFiles);
            foreach (StorageFile file in filesToRemove)
            {
                // The remote path is the storage id, a colon and the name, e.g. 3:log.txt. The
                // file leaves Files before its removal has run.
                files.Add(new FileRemove(_storageId + ":" + file.FullName));
                _files.Remove(file);
            }
            if (files.Transactions.Count > 0)
                files.Start();
        }

        private bool CanDelete()
        {
            return SelectedFiles.Count > 0;
        }

        public RelayCommand DeleteCmd
        {
            get { return _deleteCmd; }
        }

        public ObservableCollection<StorageFile> SelectedFiles
        {
            get { return _selectedFiles; }
        }

        public ObservableCollection<StorageFile> Files
        {
            get { return _files; }
        }
    }
}
