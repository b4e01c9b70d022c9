/*
 * Fetches a set of files from a device, packs them into one zip archive, and then appends the
 * device log to it. ReadFromDevice queues one receive per FileDef into temporary files and starts
 * the sequence. Its completion handler zips the received files and calls DownloadLogs, which adds
 * the log and finally reports through the done callback.
 */
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using System;
using System.IO;
using System.Linq;
using Telerik.Windows.Zip;

namespace CentralModelLib.Repository
{
    public class DiagPackageRepository
    {
        /// <summary>
        /// Pairs a path on the device with the local temporary file it is received into.
        /// </summary>
        public class FileDef
        {
            public string remoteFileName;
            public string localFileName;

            public FileDef(string remoteFileName, string localFileName)
            {
                this.remoteFileName = remoteFileName;
                this.localFileName = localFileName;
            }
        }

        private FileDef[] fileDefs;

        /// <summary>
        /// Returns whatever the helper's LoadFromDevice returns, and the caller reports failure
        /// itself when that is false. When the log arrives, it is stored in the archive as
        /// /log/ln_log.log and its temp file is removed. In either case done receives the helper's
        /// result.
        /// </summary>
        private bool DownloadLogs(string packageFileName, Action<bool> done)
        {
            LnLogsDownloaderHelper helper = new LnLogsDownloaderHelper();
            var tempFile = Path.GetTempFileName();
            return helper.LoadFromDevice(tempFile, b =>
            {
                if (b)
                {
                    using (ZipPackage package = ZipPackage.OpenFile(packageFileName, FileAccess.Read))
                    {
                        package.Add(tempFile, "/log/ln_log.log");
                    }
                    try
                    {
                        File.Delete(tempFile);
                    }
                    catch
                    {
                    }
                }

                if(done != null)
                {
                    done(b);
                }
            });
        }

        public void ReadFromDevice(FileDef[] fileDefs, string fileName, Action<bool> done)
        {
            this.fileDefs = fileDefs;

            Sequence requestSequence;

            // request
            requestSequence = new Sequence(false,

                // all done handler
                x =>
                {
                    // Ready with the sequence. Pack the received files.

                    using (ZipPackage package = ZipPackage.CreateFile(fileName))
                    {
                        // Only RecvFile transactions are queued, so these casts hold. Failed
                        // transfers are left out of the archive, which may therefore end up empty.
                        foreach (Transaction tran in ((Sequence)x).Transactions)
                        {
                            if (!tran.Error)
                            {
                                package.Add(((RecvFile)tran).LocalPath, ((RecvFile)tran).RemotePath);
                                try
                                {
                                    File.Delete(((RecvFile)tran).LocalPath);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    // Next, download logs from the device
                    if(!DownloadLogs(fileName, done) && done != null)
                    {
                        done(false);
                    }
                });

            // Overwrites each caller-supplied localFileName with a new temp path, so the FileDef
            // objects are changed in place.
            foreach (var f in fileDefs)
            {
                f.localFileName = Path.GetTempFileName();
                requestSequence.Add(new RecvFile(f.remoteFileName, f.localFileName));
            }

            requestSequence.Start();
        }
    }
}
