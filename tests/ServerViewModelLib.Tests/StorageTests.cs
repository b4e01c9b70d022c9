/*
 * Drives the storage pages against drives that the server announces as FS_ROOT rows. The storage
 * tree lists a drive's folders, reads grandchildren when a node is expanded, and keeps unsaved new
 * folders. The storage manager makes a plans storage that the server stores after DbSave, and the
 * files viewer lists and deletes that storage's files. The static Storages.PlansStorage is shared
 * by every test, so each test resets it before use.
 */
using System;
using System.IO;
using System.Linq;
using pclibCS.External;
using serverModelLib.Model;
using Xunit;
using static pclibCS.Generated.GeneratedTables;

namespace ServerViewModelLib.Tests
{
    /// <summary>
    /// The server's drives are folders under the pclib stand-in's remote root, named as the
    /// server names them, with a backslash.
    /// </summary>
    public class StorageTests : ServerHost
    {
        /// <summary>
        /// Makes a drive with a unique folder name and returns it with its trailing backslash. When
        /// exists is true, the folder gets a plans folder holding the 2024 folder and a.png, plus
        /// readme.txt at its root. When exists is false, no folder is created under the remote
        /// root.
        /// </summary>
        private string NewDrive(bool exists)
        {
            var folder = "drive-" + Guid.NewGuid().ToString("N");
            var drive = folder + "\\";
            if (exists)
            {
                Directory.CreateDirectory(Path.Combine(RemoteRoot, folder, "plans", "2024"));
                File.WriteAllText(Path.Combine(RemoteRoot, folder, "plans", "a.png"), "plan");
                File.WriteAllText(Path.Combine(RemoteRoot, folder, "readme.txt"), "text");
            }
            var row = NewRow<GenDbFS_ROOT>();
            // Text pads the name with zero bytes to the field's full length, which NewRow
            // allocated from the field's marshalling size.
            row.drive = Text(drive, row.drive.Length);
            ServerSave(ELnCRUDType.Create, GenTABLE_TYPE.FS_ROOT, row);
            // The server's create reaches the model asynchronously, so the drive is returned only
            // once the FS_ROOT repository holds it.
            WaitFor(() => Repo<FS_ROOT>().Items.Any(r => r.drive == drive));
            return drive;
        }

        [Fact]
        public void StorageTree_ListsTheDrivesFolders_AndThePlansStorageIsMadeOnOne_AndItsFilesListedAndDeleted()
        {
            var drive = NewDrive(true);
            var browser = On(() => new StorageTreeViewBrowserViewModel());
            var root = On(() => browser.Items.Single(i => i.Name == drive));
            WaitFor(() => root.State == StorageTreeViewState.Initialized);
            // Single holds because readme.txt is a file and does not appear among the tree items;
            // plans is the only folder.
            var plans = On(() => (StorageTreeViewItem)root.Items.Single());
            Assert.Equal("plans", plans.Name);
            Assert.Equal(drive + "plans", plans.StoragePath);

            // Expanding the root reads its children's contents, which fills plans with the 2024
            // folder.
            On(() => browser.FillExpandedStorage(root));
            WaitFor(() => plans.State == StorageTreeViewState.Initialized);
            Assert.Equal(new[] { "2024" }, On(() => plans.Items.Select(i => i.Name).ToArray()));

            var storage = On(() =>
            {
                // Cleared so that the storage checked below is the one made here and not one left
                // by another test.
                Storages.PlansStorage = null;
                var manager = new StorageManagerViewModel();
                manager.CreateNewStorage(GenFS_STORAGE_TYPE.DB_LIFT_SCHEMES, plans);
                return manager.PlansStorage;
            });
            DbSave();
            // Matching the Id as well as root, path and type ties the server's row to the storage
            // the manager returned.
            WaitFor(() => Repo<FS_STORAGE>().Items.Any(s => s.root == drive && s.path == "plans" && s.type == GenFS_STORAGE_TYPE.DB_LIFT_SCHEMES && s.Id == storage.Id));

            var files = On(() => new StorageFilesViewerViewModel());
            On(() => files.GetFiles(storage.Root + storage.Path, storage.Id));
            WaitFor(() => files.Files.Count > 0);
            // Only a.png is listed, because the 2024 folder under plans is not a file.
            Assert.Equal(new[] { "a.png" }, On(() => files.Files.Select(f => f.FullName).ToArray()));

            // The file is deleted on the server through its storage.
            On(() => { files.SelectedFiles.Add(files.Files.Single()); files.DeleteCmd.Execute(null); });
            // The list empties at once, while the file on the server disappears only later, hence
            // the wait that follows.
            Assert.Empty(On(() => files.Files));
            WaitFor(() => !File.Exists(Path.Combine(RemoteRoot, drive.TrimEnd('\\'), "plans", "a.png")));
        }

        [Fact]
        public void StorageTree_NewFolderUnderAChild_StaysWhenTheParentIsOpenedAgain()
        {
            var drive = NewDrive(true);
            var browser = On(() => new StorageTreeViewBrowserViewModel());
            var root = On(() => browser.Items.Single(i => i.Name == drive));
            WaitFor(() => root.State == StorageTreeViewState.Initialized);
            var plans = On(() => (StorageTreeViewItem)root.Items.Single());
            On(() => browser.FillExpandedStorage(root));
            WaitFor(() => plans.State == StorageTreeViewState.Initialized);

            // An unsaved new folder under the child, as CreateNewDir makes it.
            var folder = On(() =>
            {
                // Marked Initialized and registered in NewDirs as an unsaved folder.
                var item = new StorageTreeViewItem("new", StorageTreeViewType.Storage) { Parent = plans, State = StorageTreeViewState.Initialized };
                plans.Items.Add(item);
                browser.NewDirs.Add(item);
                return item;
            });
            // The parent is opened again after a folder was added on the server, so the child is read again.
            Directory.CreateDirectory(Path.Combine(RemoteRoot, drive.TrimEnd('\\'), "plans", "2025"));
            // The 2025 folder exists only on the server, so its appearance shows that plans was
            // read again; the unsaved folder must survive that read.
            On(() => browser.FillExpandedStorage(root));
            WaitFor(() => plans.Items.Any(i => i.Name == "2025"));
            Assert.Contains(folder, On(() => plans.Items.ToList()));
        }

        [Fact]
        public void StorageTree_LeavesAMissingDriveUnread()
        {
            // The missing drive has a row but no folder under the remote root.
            var missing = NewDrive(false);
            var present = NewDrive(true);
            var browser = On(() => new StorageTreeViewBrowserViewModel());
            var root = On(() => browser.Items.Single(i => i.Name == present));
            // The present drive is awaited first, so the missing one is checked after the browser
            // has read at least one drive.
            WaitFor(() => root.State == StorageTreeViewState.Initialized);

            On(() =>
            {
                var unread = browser.Items.Single(i => i.Name == missing);
                Assert.Equal(StorageTreeViewState.NotInitialized, unread.State);
                Assert.Empty(unread.Items);
            });
        }

        [Fact]
        public void Storages_TakeThePlansStoragesTheServerHas_AndDropItWhenRemoved()
        {
            // Saved before any manager page or InitStorages runs, to show that storages already
            // loaded are taken.
            var loaded = NewEntity<FS_STORAGE>(s => { s.type = GenFS_STORAGE_TYPE.DB_LIFT_SCHEMES; s.root = NewName() + "/"; s.path = "plans"; });
            var storage = On(() =>
            {
                // Storages loaded before the manager page or InitStorages are taken too.
                Storages.PlansStorage = null;
                new StorageManagerViewModel();
                Assert.NotNull(Storages.PlansStorage);
                Storages.PlansStorage = null;
                Storages.InitStorages();
                Assert.NotNull(Storages.PlansStorage);
                Storages.PlansStorage = null;
                // A second plans storage, saved only to the repository until DbSave sends it.
                var entity = Repo<FS_STORAGE>().New();
                entity.type = GenFS_STORAGE_TYPE.DB_LIFT_SCHEMES;
                entity.root = NewName() + "/";
                entity.path = "plans";
                Assert.True(Repo<FS_STORAGE>().Save(entity));
                return entity;
            });
            DbSave();
            // Id != 0 keeps two unsaved entities with Id 0 from matching; it waits until the saved
            // storage has its Id and Storages holds it.
            WaitFor(() => Storages.PlansStorage != null && Storages.PlansStorage.Id == storage.Id && storage.Id != 0);

            // Both plans storages are deleted, so none is left for Storages to take and
            // PlansStorage can return to null.
            On(() => { Repo<FS_STORAGE>().Delete(storage); Repo<FS_STORAGE>().Delete(loaded); });
            DbSave();
            WaitFor(() => Storages.PlansStorage == null);
        }
    }
}
