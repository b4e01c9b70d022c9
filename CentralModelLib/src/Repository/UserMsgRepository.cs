using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppLib;
using AppLib.Settings;
using CentralModelLib.Model;
using NAudio.Wave;
using pclibCS.External;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;

namespace CentralModelLib.Repository
{
    /// <summary>
    /// The unit's voice messages: MESSAGES_COUNT slots m0, m1, ... kept as wave files in a local
    /// folder, read from and written to the unit's /usr/msg folder, or copied from and to a folder
    /// of the user's. The slot names are those the message view maps its rows to; the tree fixes
    /// neither their number nor the unit's folder.
    /// </summary>
    public class UserMsgRepository : RepositoryBase
    {
        public const int MESSAGES_COUNT = 10;
        public const string NO_MESSAGES = "no messages";
        private const string REMOTE_DIR = "/usr/msg/";
        private const string EXTENSION = ".wav";

        private readonly string _folder = Path.Combine(CommonSettings.ProgramConfigCompanyAndProductAndAppPath, "msgs");

        public UserMsgRepository()
        {
            Directory.CreateDirectory(_folder);
        }

        public IEnumerable<UserMsg> Messages
        {
            get { return Enumerable.Range(0, MESSAGES_COUNT).Select(i => new UserMsg("m" + i, Path.Combine(_folder, "m" + i + EXTENSION))); }
        }

        /// <summary>
        /// Empties every slot.
        /// </summary>
        public void New()
        {
            Delete();
            Changed();
        }

        /// <summary>
        /// Removes the local message files, without telling listeners.
        /// </summary>
        public void Delete()
        {
            foreach (var msg in Messages)
                File.Delete(msg.Path);
        }

        public override void Reset()
        {
            Delete();
            base.Reset();
        }

        /// <summary>
        /// Replaces the slots with the unit's messages; Info is NO_MESSAGES when it holds none.
        /// </summary>
        public override void LoadFromDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            SetDoneAction(doneAction);
            ListDevice(names =>
            {
                if (names == null)
                {
                    Finish(false, null);
                    return;
                }
                Delete();
                if (names.Length == 0)
                {
                    Finish(true, NO_MESSAGES);
                    return;
                }
                var seq = NewSequence(true, coll => Finish(coll.Success, null));
                foreach (var name in names)
                    seq.Add(new RecvFile(REMOTE_DIR + name + EXTENSION, Path.Combine(_folder, name + EXTENSION)));
                seq.Start();
            });
        }

        /// <summary>
        /// Replaces the unit's messages with the slots that are not empty.
        /// </summary>
        public override void SaveToDevice(EventHandler<RepositoryResultEventArgs> doneAction)
        {
            SetDoneAction(doneAction);
            ListDevice(names =>
            {
                var msgs = Messages.Where(m => File.Exists(m.Path)).ToList();
                if (names == null || names.Length + msgs.Count == 0)
                {
                    Done(new RepositoryResultEventArgs { Success = names != null });
                    return;
                }
                var seq = NewSequence(false, coll => Done(new RepositoryResultEventArgs { Success = coll.Success }));
                foreach (var name in names.Except(msgs.Select(m => m.Name)))
                    seq.Add(new FileRemove(REMOTE_DIR + name + EXTENSION));
                foreach (var msg in msgs)
                    seq.Add(new SendFile(REMOTE_DIR + msg.Name + EXTENSION, msg.Path));
                seq.Start();
            });
        }

        /// <summary>
        /// Removes the unit's messages; done gets whether that succeeded, with NO_MESSAGES when
        /// there were none.
        /// </summary>
        public void DeleteAllMsgsInDevice(Action<bool, string> done)
        {
            ListDevice(names =>
            {
                if (names == null || names.Length == 0)
                {
                    done(false, names == null ? null : NO_MESSAGES);
                    return;
                }
                var seq = NewSequence(false, coll => done(coll.Success, null));
                foreach (var name in names)
                    seq.Add(new FileRemove(REMOTE_DIR + name + EXTENSION));
                seq.Start();
            });
        }

        /// <summary>
        /// Replaces the slots with the message files (m0.wav, ...) of a folder.
        /// </summary>
        public override bool LoadFromFile(string folder)
        {
            Delete();
            foreach (var msg in Messages)
            {
                string file = Path.Combine(folder, msg.Name + EXTENSION);
                if (File.Exists(file))
                    File.Copy(file, msg.Path);
            }
            Changed();
            return true;
        }

        /// <summary>
        /// Replaces the folder's message files with the slots that are not empty.
        /// </summary>
        public override bool SaveToFile(string folder)
        {
            foreach (var msg in Messages)
            {
                string file = Path.Combine(folder, msg.Name + EXTENSION);
                if (File.Exists(msg.Path))
                    File.Copy(msg.Path, file, true);
                else
                    File.Delete(file);
            }
            return true;
        }

        /// <summary>
        /// Puts a wave file into the slot named name; throws when it is not in WAVE_FORMAT.
        /// </summary>
        public void LoadFromSingleFile(string fileName, string name)
        {
            using (var reader = new WaveFileReader(fileName))
            {
                if (!reader.WaveFormat.Equals(UserMsg.WAVE_FORMAT))
                    throw new InvalidDataException("not " + UserMsg.WAVE_FORMAT);
            }
            File.Copy(fileName, Messages.First(m => m.Name == name).Path, true);
            Changed();
        }

        /// <summary>
        /// done gets the slot names of the unit's message files, or null when it cannot list them.
        /// </summary>
        private void ListDevice(Action<string[]> done)
        {
            var list = new FileList(REMOTE_DIR);
            var names = Messages.Select(m => m.Name).ToList();
            var seq = NewSequence(true, coll => done(!coll.Success ? null : ((ELnFileData[])list.Data)
                .Where(f => !f.Directory && f.name.EndsWith(EXTENSION))
                .Select(f => f.name.Substring(0, f.name.Length - EXTENSION.Length))
                .Where(names.Contains).ToArray()));
            seq.Add(list);
            seq.Start();
        }

        private Sequence NewSequence(bool stopOnError, TransactionCollBase.AllTransCompletedEventHandler allDone)
        {
            return new Sequence(stopOnError, allDone) { TargetId = TargetId, Tunnel = TargetTunnel };
        }

        private void Finish(bool success, string info)
        {
            var e = new RepositoryResultEventArgs { Success = success, Info = info };
            OnRepoChanged(e);
            Done(e);
        }

        private void Changed()
        {
            OnRepoChanged(new RepositoryResultEventArgs { Success = true });
        }
    }
}
