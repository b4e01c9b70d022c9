/*
 * Unpacks a bundled USB driver zip during installation and then starts a chooser program from the
 * unpacked folder. The RunInstaller attribute lets installer tooling find this class. Its
 * OnBeforeInstall hook checks the UI_LEVEL context parameter, passes the archive beside this
 * assembly to Extract, and launches the program. Extract rebuilds the archive's folders and files
 * under the target folder.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Telerik.Windows.Zip;

namespace DriverSetup {
    [RunInstaller(true)]
    public class Unzipper : Installer {
        /// <summary>
        /// These paths are relative and are combined with the folder holding this assembly.
        /// </summary>
        private const string USB_DRIVER = @"usb_driver\usb_driver.zip";
        private const string USB_DRIVER_PATH = @"usb_driver\";
        private const string DP_CHOOSER = @"usb_driver\dp-chooser.exe";

        private IContainer components;

        public Unzipper() {
            InitializeComponent();
        }

        protected override void OnBeforeInstall(IDictionary savedState) {
            // Without a UI_LEVEL parameter nothing runs here, not even the base hook.
            if (this.Context.Parameters.ContainsKey("UI_LEVEL")) {
                string strUILevel = this.Context.Parameters["UI_LEVEL"];
                int uiLevel = 0;

                // A value that does not parse leaves uiLevel at 0, so "abc" or "5" lead to
                // extraction while "2" skips it.
                Int32.TryParse(strUILevel, out uiLevel);
                if (uiLevel != 2) {
                    base.OnBeforeInstall(savedState);
                    string target = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    Extract(Path.Combine(target, USB_DRIVER), Path.Combine(target, USB_DRIVER_PATH));
                    Process.Start(Path.Combine(target, DP_CHOOSER));
                }
            }
        }

        private void Extract(string fileName, string target) {
            try {
                using (FileStream fileReader = new FileStream(fileName, FileMode.Open)) {
                    if (ZipPackage.IsZipFile(fileReader)) {
                        ZipPackage zipPackage = ZipPackage.Open(fileReader);
                        foreach (ZipPackageEntry zipPackageEntry in zipPackage.ZipPackageEntries) {
                            // An entry counts as a folder when its attributes carry the Directory
                            // bit.
                            if ((zipPackageEntry.Attributes & FileAttributes.Directory) > 0) {
                                Directory.CreateDirectory(Path.Combine(target, zipPackageEntry.FileNameInZip));
                            } else {
                                string uncompressedFilepath = Path.Combine(target, zipPackageEntry.FileNameInZip);

                                // The parent folder is created first, because a file entry may sit
                                // in a subfolder that has no entry of its own.
                                Directory.CreateDirectory(new FileInfo(uncompressedFilepath).DirectoryName);
                                BinaryReader reader = new BinaryReader(zipPackageEntry.OpenInputStream());
                                // The whole entry is read into one buffer sized by its
                                // uncompressed length, then written over any existing file.
                                byte[] buffer = reader.ReadBytes(zipPackageEntry.UncompressedSize);
                                using (FileStream writer = new FileStream(uncompressedFilepath, FileMode.Create)) {
                                    writer.Write(buffer, 0, buffer.Length);
                                }
                            }
                        }
                    }
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Releases the component container made in InitializeComponent before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new Container();
        }
    }
}
