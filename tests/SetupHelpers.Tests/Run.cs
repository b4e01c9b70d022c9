using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace SetupHelpers.Tests
{
    /// <summary>
    /// Starts the built programs under Mono, as their users do, and builds the folders they work in.
    /// </summary>
    static class Run
    {
        public static readonly string BinDir = Path.GetDirectoryName(typeof(Run).Assembly.Location);

        /// <summary>
        /// Runs mono with the program and its arguments in workDir; MONO_IOMAP lets the Windows paths of the code resolve.
        /// </summary>
        public static (int ExitCode, string Output) Mono(string workDir, string program, params string[] args)
        {
            var psi = new ProcessStartInfo("mono", string.Join(" ", new[] { program }.Concat(args).Select(a => "\"" + a + "\"")))
            {
                WorkingDirectory = workDir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(psi))
            {
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output + error.Result);
            }
        }

        /// <summary>
        /// Runs the installer host on the assembly in workDir with the given options.
        /// </summary>
        public static (int ExitCode, string Output) Installer(string workDir, string assembly, params string[] options)
        {
            return Mono(workDir, Path.Combine(BinDir, "InstallUtil.exe"), options.Concat(new[] { assembly }).ToArray());
        }

        /// <summary>
        /// A new empty folder holding copies of the named build outputs.
        /// </summary>
        public static string Folder(params string[] files)
        {
            var dir = Path.Combine(Path.GetTempPath(), "SetupHelpers.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var file in files)
            {
                File.Copy(Path.Combine(BinDir, file), Path.Combine(dir, file));
            }
            return dir;
        }

        /// <summary>
        /// Writes a zip from names and contents, each a text or bytes (a name ending in '/' is a folder, marked
        /// as one in its attributes as archivers do).
        /// </summary>
        public static void Zip(string path, params object[] namesAndContents)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            {
                for (int i = 0; i < namesAndContents.Length; i += 2)
                {
                    var content = namesAndContents[i + 1] as byte[] ?? System.Text.Encoding.UTF8.GetBytes((string)namesAndContents[i + 1]);
                    var entry = zip.CreateEntry((string)namesAndContents[i]);
                    entry.ExternalAttributes = entry.FullName.EndsWith("/") ? 0x10 : 0;
                    using (var stream = entry.Open())
                    {
                        stream.Write(content, 0, content.Length);
                    }
                }
            }
        }
    }
}
