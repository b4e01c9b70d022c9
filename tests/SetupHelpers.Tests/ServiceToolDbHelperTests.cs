/*
 * Runs ServiceToolDbHelper.exe under Mono, both through the installer host and with its own
 * -unpack and -remove arguments. It checks that the data archive replaces the old data and is then
 * deleted, and that uninstalling or removing deletes the unpacked folders. A broken archive makes
 * it exit with 1 and is kept, and without a product name nothing is unpacked. Each test uses its
 * own product folder, which Dispose removes.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace SetupHelpers.Tests
{
    /// <summary>
    /// DbHelper keeps its data in the common application data folder (/usr/share under Mono), under a product name of each test's own.
    /// </summary>
    public class ServiceToolDbHelperTests : IDisposable
    {
        /// <summary>
        /// xUnit makes one instance per test, so every test gets its own product name and folder.
        /// </summary>
        readonly string _product = "Tests" + Guid.NewGuid().ToString("N");

        string ProductDir
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Example Telecom", "Example " + _product); }
        }

        string DataDir
        {
            get { return Path.Combine(ProductDir, "ServiceTool"); }
        }

        string Archive
        {
            get { return Path.Combine(DataDir, "ServiceToolData.zip"); }
        }

        /// <summary>
        /// Removes the product folder, then the company folder only if nothing else is left in it,
        /// since other products' folders may sit beside it.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(ProductDir))
            {
                Directory.Delete(ProductDir, true);
            }
            var companyDir = Path.GetDirectoryName(ProductDir);
            if (Directory.Exists(companyDir) && !Directory.EnumerateFileSystemEntries(companyDir).Any())
            {
                Directory.Delete(companyDir);
            }
        }

        [Fact]
        public void InstallReplacesTheDataAndUninstallRemovesIt()
        {
            // A stale folder placed before the install; its absence afterwards shows that the old
            // data is replaced rather than merged.
            Directory.CreateDirectory(Path.Combine(DataDir, "db", "stale"));
            // The archive includes the db/ folder entry as well as files in db and vm.
            Run.Zip(Archive, "db/", "", "db/lifts.db", "lifts", "vm/greeting.wav", "hello");

            var (code, output) = Run.Installer(Run.BinDir, "ServiceToolDbHelper.exe", "/MyProductName=" + _product);
            Assert.True(code == 0, output);
            Assert.False(Directory.Exists(Path.Combine(DataDir, "db", "stale")));
            Assert.Equal("lifts", File.ReadAllText(Path.Combine(DataDir, "db", "lifts.db")));
            Assert.Equal("hello", File.ReadAllText(Path.Combine(DataDir, "vm", "greeting.wav")));
            // A successful install consumes the archive.
            Assert.False(File.Exists(Archive));

            (code, output) = Run.Installer(Run.BinDir, "ServiceToolDbHelper.exe", "/u", "/MyProductName=" + _product);
            Assert.True(code == 0, output);
            Assert.False(Directory.Exists(Path.Combine(DataDir, "db")));
            Assert.False(Directory.Exists(Path.Combine(DataDir, "vm")));
        }

        [Fact]
        public void CommandLineUnpacksAndRemoves()
        {
            // No folder entries here: db and vm are implied only by the file paths, and unpacking
            // must still create them.
            Run.Zip(Archive, "db/lifts.db", "lifts", "vm/greeting.wav", "hello");

            // The product name is the argument that follows -unpack; success is reported as
            // "Success" in the output.
            var (code, output) = Run.Mono(Run.BinDir, "ServiceToolDbHelper.exe", "-unpack", _product);
            Assert.Equal(0, code);
            Assert.Contains("Success", output);
            Assert.Equal("lifts", File.ReadAllText(Path.Combine(DataDir, "db", "lifts.db")));

            (code, output) = Run.Mono(Run.BinDir, "ServiceToolDbHelper.exe", "-remove", _product);
            Assert.Equal(0, code);
            Assert.False(Directory.Exists(Path.Combine(DataDir, "db")));
            Assert.False(Directory.Exists(Path.Combine(DataDir, "vm")));
        }

        /// <summary>
        /// Unpack shows an error box and the program exits with 1; with no X display the box cannot open, which ends the program with 1 as well.
        /// </summary>
        [Fact]
        public void BrokenArchiveFailsAndIsKeptForARetry()
        {
            Directory.CreateDirectory(DataDir);
            // Text that is not a zip archive, so unpacking fails.
            File.WriteAllText(Archive, "not a zip");

            var (code, output) = Run.Mono(Run.BinDir, "ServiceToolDbHelper.exe", "-unpack", _product);
            Assert.Equal(1, code);
            Assert.DoesNotContain("Success", output);
            // The broken archive stays in place, so a later unpack can try again.
            Assert.True(File.Exists(Archive));
        }

        [Fact]
        public void WithoutAProductNameNothingIsDone()
        {
            // Only -unpack with no product name: the program reports invalid params and unpacks
            // nothing.
            var (code, output) = Run.Mono(Run.BinDir, "ServiceToolDbHelper.exe", "-unpack");
            Assert.Contains("Invalid params", output);
            Assert.DoesNotContain("Success", output);
        }
    }
}
