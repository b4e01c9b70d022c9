/*
 * Installer hooks unpack the bundled help archives after installation and remove the help folder
 * after uninstall. The .NET installer framework finds this class through RunInstaller(true) and
 * calls OnAfterInstall and OnAfterUninstall, and both methods resolve their paths from the
 * directory that holds this assembly.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Reflection;



namespace UnzipHelp
{
    [RunInstaller(true)]
    public class Unzip : Installer
    {
        private IContainer components;

        public Unzip()
        {
            InitializeComponent();
        }

        protected override void OnAfterInstall(System.Collections.IDictionary savedState)
        {
            base.OnAfterInstall(savedState);
            try
            {
                string appLocation = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                var psi = new ProcessStartInfo();
                psi.WorkingDirectory = appLocation;
                psi.FileName = "7za.exe";
                // Relative paths resolve against WorkingDirectory, so 7za extracts help/cz/cz.zip
                // into help/cz and overwrites existing files without prompting (-y).
                psi.Arguments = "x -y -o" + Path.Combine("help", "cz") + " " + Path.Combine("help", "cz", "cz.zip");
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                // Process.Start does not wait, so both extractions may still be running when
                // installation finishes; the same ProcessStartInfo is reused with new arguments.
                Process.Start(psi);
                psi.Arguments = "x -y -o" + Path.Combine("help", "en") + " " + Path.Combine("help", "en", "en.zip");
                Process.Start(psi);
            }
            catch {  }

        }


        protected override void OnAfterUninstall(System.Collections.IDictionary savedState)
        {
            string appLocation = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            try
            {
            // If the help folder does not exist, enumeration throws and the catch lets uninstall
            // go on.
            var unpackedDirectory = Directory.EnumerateFiles(Path.Combine(appLocation,"help"), "*", SearchOption.AllDirectories);
            foreach (var file in unpackedDirectory)
            {
                File.Delete(file);
            }
             Directory.Delete(Path.Combine(appLocation,"help"), true);
            }
            catch { }
        }

        /// <summary>
        /// The container created in InitializeComponent is disposed only on an explicit Dispose
        /// call, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
