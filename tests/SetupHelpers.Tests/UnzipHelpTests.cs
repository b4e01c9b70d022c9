using System.IO;
using Xunit;

namespace SetupHelpers.Tests
{
    public class UnzipHelpTests
    {
        /// <summary>
        /// Mono's own installutil, beside its mscorlib: this installer reads no parameters, so it runs there.
        /// </summary>
        static readonly string MonoInstallUtil = Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "installutil.exe");

        [Fact]
        public void InstallUnpacksBothHelpsAndUninstallRemovesThem()
        {
            var dir = Run.Folder("UnzipHelp.dll", "7za.exe");
            Run.Zip(Path.Combine(dir, "help", "cz", "cz.zip"), "index.html", "cz");
            Run.Zip(Path.Combine(dir, "help", "en", "en.zip"), "index.html", "en");

            // The host's output ends when the 7za processes it started have ended.
            var (code, output) = Run.Mono(dir, MonoInstallUtil, "UnzipHelp.dll");
            Assert.True(code == 0, output);
            Assert.Equal("cz", File.ReadAllText(Path.Combine(dir, "help", "cz", "index.html")));
            Assert.Equal("en", File.ReadAllText(Path.Combine(dir, "help", "en", "index.html")));

            (code, output) = Run.Mono(dir, MonoInstallUtil, "/u", "UnzipHelp.dll");
            Assert.True(code == 0, output);
            Assert.False(Directory.Exists(Path.Combine(dir, "help")));
        }
    }
}
