/*
 * Reads and writes the license file of a device and checks local license files before they are
 * sent. Loading receives /proc/license.lic into a temp file, and LoadedFromDeviceDone then takes
 * the allowed IMSI numbers from it into License. Saving first runs CheckLicenceFile, which checks
 * the signature, the id line and the device serial number. It then writes only the recognised key
 * lines to a temp file and sends that file to /lic/license.lic. Both operations share
 * tmpFileHelper between their start and their completion handler, so one must complete before the
 * next begins.
 */
using AppLib;
using CentralModelLib.Model;
using pclibCS.External;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CentralModelLib.Repository
{
    public class LicenseRepository : RepositoryBase
    {
        /// <summary>
        /// These are line prefixes of the license format. Matching uses StartsWith, so a line such
        /// as expireshours=... already matches EXPIRES.
        /// </summary>
        private const string PRODUCT = "product";
        private const string COMPANY = "company";
        private const string NAME = "name";
        private const string ID = "id";
        private const string MAIL = "mail";
        private const string ALLOWED_IMSI_NUMBERS = "allowed_imsi_numbers";
        private const string FEATURES = "features";
        private const string EXPIRES = "expires";
        private const string EXPIRES_HOURS = "expireshours";

        /// <summary>
        /// Temporary file of the running load or save; the completion handler reads or deletes it.
        /// </summary>
        private FileInfo tmpFileHelper;
        private DeviceInfoRepository _deviceInfoRepo;

        /// <summary>
        /// The device info repository supplies the serial number that CheckLicenceFile compares
        /// against.
        /// </summary>
        public LicenseRepository(DeviceInfoRepository repo)
        {
            License = new License();
            _deviceInfoRepo = repo;
        }

        public License License { get; private set; }

        public override void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            SetDoneAction(doneAction);

            var sq = new Sequence(true, LoadedFromDeviceDone);
            sq.TargetId = TargetId;
            sq.Tunnel = TargetTunnel;

            tmpFileHelper = new FileInfo(Path.GetTempFileName()) { Attributes = FileAttributes.Temporary };
            sq.Add(new RecvFile("/proc/license.lic", tmpFileHelper.FullName));

            sq.Start();
        }

        /// <summary>
        /// Parse errors and a failed delete are swallowed, and the temp file is deleted only when
        /// parsing succeeded. Success in the result reflects only the file transfer, not the
        /// parsing.
        /// </summary>
        private void LoadedFromDeviceDone(TransactionCollBase coll)
        {
            Sequence sq = (Sequence)coll;
            if (coll.Success)
            {
                try
                {
                    string[] lines = File.ReadAllLines(tmpFileHelper.FullName);
                    SetLicense(lines);
                    File.Delete(tmpFileHelper.FullName);
                }
                catch
                {
                }
            }

            var args = new RepositoryResultEventArgs()
            {
                Success = !sq.Transactions[0].Error,
                Info = "License was not loaded."
            };

            OnRepoChanged(args);
            Done(args);
        }

        /// <summary>
        /// Returns NotValid for an empty or missing path, for a file that fails the signature
        /// check, or when no line starts with id. The text between the first '=' and any later one
        /// is handed back in serialNumber even when the match then fails. The match is a substring
        /// test, so id=ABC123 passes for a device serial of 123.
        /// </summary>
        public CheckLicenseResult CheckLicenceFile(string fileName, ref string serialNumber)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                return CheckLicenseResult.NotValid;
            }
            if (!File.Exists(fileName))
            {
                return CheckLicenseResult.NotValid;
            }

            // check file validity
            if (!Externals.IsValidSignedFile(fileName))
            {
                return CheckLicenseResult.NotValid;
            }

            string[] idLines = File.ReadAllLines(fileName);
            // Any line starting with id qualifies, and the first one found is used.
            string idLine = idLines.FirstOrDefault(x => x.StartsWith(ID));
            if (idLine == null)
            {
                return CheckLicenseResult.NotValid;
            }

            string[] id = idLine.Split('=');
            serialNumber = id[1];
            if (!id[1].Contains(_deviceInfoRepo.DeviceInfo.SerialNumber))
            {
                return CheckLicenseResult.SerialNumberNotMatch;
            }

            return CheckLicenseResult.Valid;
        }

        /// <summary>
        /// Returns the license lines reduced by StripLines, or null when the file cannot be read.
        /// </summary>
        public string[] GetLicenceFile(string fileName)
        {
            try
            {
                var lines = File.ReadAllLines(fileName);
                return StripLines(lines).ToArray();
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Returns false without calling doneAction when the file is not Valid or cannot be copied
        /// to a temp file. True only means the send was started, and the outcome arrives through
        /// doneAction.
        /// </summary>
        public bool SaveToDevice(string fileName, EventHandler<RepositoryResultEventArgs> doneAction)
        {
            string serianNumber = null;
            if (CheckLicenceFile(fileName, ref serianNumber) != CheckLicenseResult.Valid)
            {
                return false;
            }

            // strip file into sections and content
            try
            {
                string[] lines = File.ReadAllLines(fileName);
                tmpFileHelper = new FileInfo(Path.GetTempFileName()) { Attributes = FileAttributes.Temporary };
                File.WriteAllLines(tmpFileHelper.FullName, StripLines(lines).ToArray());
            }
            catch
            {
                return false;
            }

            SetDoneAction(doneAction);

            var sq = new Sequence(true, SaveToDeviceDone);
            sq.TargetId = TargetId;
            sq.Tunnel = TargetTunnel;

            sq.Add(new SendFile("/lic/license.lic", tmpFileHelper.FullName));

            sq.Start();

            return true;
        }

        /// <summary>
        /// Deletes the temp copy only after a successful send; unlike loading, it does not raise
        /// OnRepoChanged.
        /// </summary>
        private void SaveToDeviceDone(TransactionCollBase coll)
        {
            Sequence sq = (Sequence)coll;
            if (coll.Success)
            {
                try
                {
                    File.Delete(tmpFileHelper.FullName);
                }
                catch
                {
                }
            }

            var args = new RepositoryResultEventArgs()
            {
                Success = !sq.Transactions[0].Error,
                Info = "License was not saved."
            };

            Done(args);
        }

        public override void SaveToDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            throw new NotImplementedException();
        }

        public override bool SaveToFile(string fileName)
        {
            throw new NotImplementedException();
        }

        public override bool LoadFromFile(string fileName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Keeps the non-empty lines that start with one of the known keys, in their original
        /// order, and drops all others. A line such as #note matches no key, so it is not sent.
        /// </summary>
        private List<string> StripLines(string[] lines)
        {
            List<string> strippedLines = new List<string>();

            foreach (var line in lines)
            {
                if (String.IsNullOrEmpty(line))
                {
                    continue;
                }

                if (line.StartsWith(PRODUCT))
                {
                    strippedLines.Add(line);
                    continue;
                }

                if (line.StartsWith(COMPANY))
                {
                    strippedLines.Add(line);
                    continue;
                }

                if (line.StartsWith(NAME))
                {
                    strippedLines.Add(line);
                    continue;
                }

                if (line.StartsWith(ID))
                {
                    strippedLines.Add(line);
                    continue;
                }

                if (line.StartsWith(MAIL))
                {
                    strippedLines.Add(line);
                    continue;
                }

                if (line.StartsWith(ALLOWED_IMSI_NUMBERS))
                {
                    strippedLines.Add(line);
                    continue;
                }

                if (line.StartsWith(FEATURES))
                {
                    strippedLines.Add(line);
                    continue;
                }

                if (line.StartsWith(EXPIRES))
                {
                    strippedLines.Add(line);
                    continue;
                }

                if (line.StartsWith(EXPIRES_HOURS))
                {
                    strippedLines.Add(line);
                    continue;
                }
            }
            return strippedLines;
        }

        /// <summary>
        /// Only the allowed_imsi_numbers line changes License. Its value is the text between the
        /// first '=' and any later one, so allowed_imsi_numbers=123,456 gives 123,456, and each
        /// such line raises OnRepoChanged(null). All other lines are passed over.
        /// </summary>
        private void SetLicense(string[] lines)
        {
            foreach (var line in lines)
            {
                if (line.StartsWith(PRODUCT))
                {
                    continue;
                }

                if (line.StartsWith(COMPANY))
                {
                    continue;
                }

                if (line.StartsWith(NAME))
                {
                    continue;
                }

                if (line.StartsWith(ID))
                {
                    continue;
                }

                if (line.StartsWith(MAIL))
                {
                    continue;
                }

                if (line.StartsWith(ALLOWED_IMSI_NUMBERS))
                {
                    string[] imsi = line.Split('=');
                    License.AllowedImsiNumbers = imsi[1];

                    OnRepoChanged(null);
                    continue;
                }

                if (line.StartsWith(FEATURES))
                {
                    continue;
                }
            }
        }
    }
}
