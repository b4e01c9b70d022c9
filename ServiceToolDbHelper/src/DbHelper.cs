/*
 * Prepares and cleans up the per-product ServiceTool data folder under the common application data
 * directory. It runs either as an installer class driven by setup or through the methods Program
 * calls directly. Each public operation first resolves the folder by putting the product name into
 * a path template, taking it from ProductName if set and otherwise from the installer context
 * parameter. Before install the db and vm subfolders are cleared. On commit the zip archive in
 * that folder is extracted and then deleted, and after uninstall db and vm are removed again. A
 * failed extraction shows a message box and rolls the installation back.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using Telerik.Windows.Zip;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;

namespace ServiceToolDbHelper
{

    /// <summary>
    /// RunInstaller(true) lets installer tooling discover this class and call its overrides during
    /// setup.
    /// </summary>
    [RunInstaller(true)]
    public class DbHelper : Installer
    {

        /// <summary>
        /// Starts as a template with a {0} placeholder for the product name, which GetAppDataPath
        /// replaces in place, so the value holds a usable path only after that call.
        /// </summary>
        private string _programDataDir;
        private const string _programDataFileName = "ServiceToolData.zip";
        private const string _myProductName = "MyProductName";

        /// <summary>
        /// When set before any operation, this takes precedence over the installer context
        /// parameter; Program fills it from the command line.
        /// </summary>
        public string ProductName;

        private IContainer components;

        [System.Diagnostics.DebuggerNonUserCode()]
        public DbHelper()
        {
            this.InitializeComponent();
            // The trailing separator matters because Unpack appends the archive file name by plain
            // string concatenation rather than Path.Combine.
            _programDataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Example Telecom\Example {0}\ServiceTool\";
        }

        public class WindowWrapper : IWin32Window
        {
            public WindowWrapper(IntPtr handle)
            {
                _hwnd = handle;
            }

            public IntPtr Handle
            {
                get
                {
                    return _hwnd;
                }
            }
            private IntPtr _hwnd;
        }

        /// <summary>
        /// Takes the main window of the first msiexec process found, or a zero handle if none is
        /// running, so dialogs can be owned by the setup window.
        /// </summary>
        private IWin32Window GetMainWindow()
        {
            // Retrieve MainWindowHandle
            var hwnd = IntPtr.Zero;
            var processlist = Process.GetProcessesByName("msiexec");
            if (processlist != null && processlist.Length > 0)
            {
                hwnd = processlist[0].MainWindowHandle;
            }

            return new DbHelper.WindowWrapper(hwnd);
        }

        // Called before the installation starts.
        protected override void OnBeforeInstall(System.Collections.IDictionary savedState)
        {
            base.OnBeforeInstall(savedState);
            this.CreateDirectories();
        }

        protected override void OnAfterUninstall(System.Collections.IDictionary savedState)
        {
            base.OnAfterUninstall(savedState);
            this.Remove();
        }

        /// <summary>
        /// A false result from Unpack, which has already shown the error, triggers Rollback with
        /// the same saved state.
        /// </summary>
        protected override void OnCommitted(System.Collections.IDictionary savedState)
        {
            base.OnCommitted(savedState);
            if (!this.Unpack())
            {
                this.Rollback(savedState);
            }
        }

        /// <summary>
        /// If ProductName is null and there is no parameter under _myProductName, the template is
        /// left unchanged, placeholder included. The placeholder is gone after the first
        /// substitution, so later calls from other entry points leave the path as it is. Program
        /// sets ProductName, so on that path Context is never read.
        /// </summary>
        private void GetAppDataPath()
        {
            if (ProductName == null)
            {
                if (Context.Parameters.ContainsKey(_myProductName))
                {
                    _programDataDir = string.Format(_programDataDir, Context.Parameters[_myProductName]);
                    return;
                }
            }
            else
            {
                _programDataDir = string.Format(_programDataDir, ProductName);
            }
        }

        /// <summary>
        /// Recursively deletes the db and vm subfolders if they exist, so installation starts with
        /// fresh ones; any error, such as a locked file, is swallowed and setup continues.
        /// </summary>
        public void CreateDirectories()
        {
            GetAppDataPath();

            try
            {
                var dbDir   = Path.Combine(_programDataDir, "db");
                var vmDir   = Path.Combine(_programDataDir, "vm");
                if(Directory.Exists(dbDir))
                {
                    Directory.Delete(dbDir, true);
                }
                if (Directory.Exists(vmDir))
                {
                    Directory.Delete(vmDir, true);
                }

            }
            catch
            { 
                //do nothing
            }
        }


        /// <summary>
        /// Opens the archive at the data folder root and writes each entry below that folder,
        /// skipping entries whose resolved path leaves it. If opening or extracting throws, it
        /// shows the message and returns false. The archive is deleted only after every entry has
        /// been processed, so a failed run leaves it in place.
        /// </summary>
        public bool Unpack()
        {
            GetAppDataPath();
            var archivePath = _programDataDir + _programDataFileName;
            
            try
            {
                using (var fileStream = new FileStream(archivePath, FileMode.Open))
                {
                    using (var zipArchive = new ZipArchive(fileStream))
                    {
                        foreach (var entry in zipArchive.Entries)
                        {
                            // Null means the entry name resolves outside the data folder, for
                            // example through a .. segment, and the entry is not written.
                            var path = GetEntryPath(_programDataDir, entry.FullName);
                            if (path == null)
                            {
                                continue;
                            }

                            if ((entry.ExternalAttributes & 0x10) > 0)
                            { // is directory?
                                Directory.CreateDirectory(path);
                            }
                            else
                            {

                                // A file entry may come without its own directory entry, so the
                                // parent folder is created first; CreateDirectory does nothing if
                                // the folder already exists.
                                Directory.CreateDirectory(new FileInfo(path).DirectoryName);
                                // Reads the whole entry into memory in one buffer sized by
                                // entry.Length.
                                byte[] bytes = new BinaryReader(entry.Open()).ReadBytes((int)entry.Length);
                                // FileMode.Create overwrites any file already at that path.
                                using (var f = new FileStream(path, FileMode.Create))
                                {
                                    f.Write(bytes, 0, bytes.Length);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                #region Show error

                // Owns the message box by the first msiexec window when its handle is non-zero,
                // and otherwise shows it unowned, as happens when running from the command line.
                IntPtr windowHandle = IntPtr.Zero;
                WindowWrapper handler = null;
                // Retrieve MainWindowHandle
                
                var processlist = Process.GetProcessesByName("msiexec");
                
                if (processlist != null && processlist.Length > 0)
                {
                    windowHandle = processlist[0].MainWindowHandle;
                }

                if (windowHandle != IntPtr.Zero)
                {
                    handler = new DbHelper.WindowWrapper(windowHandle);
                }

                if (handler != null)
                {
                    MessageBox.Show(handler, String.Format("Error occured : '{0}'", exc.Message));
                }
                else
                {
                    MessageBox.Show(String.Format("Error occured : '{0}'", exc.Message));
                }
                
                return false;

                #endregion
            }

            File.Delete(archivePath);

            return true;
        }

        /// <summary>
        /// Resolves the entry against the base folder and accepts it only if the full path still
        /// starts with the base. The base gets a trailing separator so that a sibling folder such
        /// as ServiceTool2 cannot pass the prefix test. Example: base C:\Data\ServiceTool\ with
        /// entry ..\x.txt resolves to C:\Data\x.txt and returns null; the comparison ignores case,
        /// as Windows paths do.
        /// </summary>
        private static string GetEntryPath(string baseDir, string entryName)
        {
            var basePath = Path.GetFullPath(baseDir);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            var fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }

        /// <summary>
        /// Deletes db and then vm recursively without checking that they exist; the first exception
        /// ends the method silently, so vm is removed only when the db deletion succeeds.
        /// </summary>
        public void Remove()
        {
            GetAppDataPath();
            try
            {
                Directory.Delete(Path.Combine(_programDataDir, "db"), true);
                Directory.Delete(Path.Combine(_programDataDir, "vm"), true);
            }
            catch
            {
                //do nothing
            }
        }

        // Clean up any resources being used.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

    }
}
