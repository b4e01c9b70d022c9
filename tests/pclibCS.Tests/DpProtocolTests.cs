/*
 * Checks DpProtocol's transactions against the remote folder the protocol works on. Covered are
 * connecting and a host drop, sending, listing, CRC, receiving and removing files directly and
 * through a tunnel, and the error codes a failed transaction carries. Each test runs its
 * transactions in one Sequence, or in a Paralell, on the dispatcher thread, then inspects both the
 * transaction objects and the files under Remote. A tunnel to target n works on the subfolder
 * Remote/n, which is where the tunnel tests place and look for files.
 */
using System.IO;
using System.Linq;
using System.Threading;
using pclibCS.External;
using pclibCS.Protocol;
using pclibCS.Protocol.Transactions;
using Xunit;

namespace pclibCS.Tests
{
    public class DpProtocolTests : ProtocolTest
    {
        [Fact]
        public void Start_ConnectsUntilTheHostDropsTheLink()
        {
            var version = new Version();
            Assert.True(RunSequence(null, version).Success);
            // Read on the dispatcher, once the pass that completed the sequence has set the state.
            Assert.Equal("localhost:4000", Run<string>(done => done(Protocol.IsConnected ? Protocol.ConnectionString : null)));
            // A Version transaction's Data holds an ELnVersion.
            Assert.IsType<ELnVersion>(version.Data);

            var dropped = new ManualResetEvent(false);
            Protocol.DisconnectedByHost += () => dropped.Set();
            // The base class named this file as the host-drop file, so creating it makes the host
            // drop the link. The test waits up to 10 s for the event.
            File.WriteAllText(DropFile, "");
            Assert.True(dropped.WaitOne(10000));
            Assert.False(Protocol.IsConnected);

            var list = new FileList("/");
            Assert.False(RunSequence(null, list).Success);
            // After a drop, a new transaction fails with DisconnectedByHost as its source, not
            // TransactionError.
            Assert.Equal(TransactionErrorSourceType.DisconnectedByHost, list.ErrorSource);
        }

        [Fact]
        public void Sequence_WorksOnThePeerFilesThroughATunnel()
        {
            // The tunnel's folder Remote/7/cfg must exist before a file can be sent into it.
            Directory.CreateDirectory(Path.Combine(Remote, "7", "cfg"));
            string local = Path.GetTempFileName(), back = Path.GetTempFileName();
            // "line=1\n" is 7 bytes, the size FileList must report for it.
            File.WriteAllText(local, "line=1\n");
            var list = new FileList("/cfg");
            var crc = new FileCRC("/cfg/settings.xml");

            // Order matters: the list and CRC see the file just sent, and RecvFile reads it back
            // before FileRemove deletes it.
            var sequence = RunSequence(7, new SendFile("/cfg/settings.xml", local), list, crc,
                new RecvFile("/cfg/settings.xml", back), new FileRemove("/cfg/settings.xml"), new CreateDir("/logs"));

            Assert.True(sequence.Success);
            var entry = ((ELnFileData[])list.Data).Single(f => f.name == "settings.xml");
            Assert.Equal(7u, entry.size);
            Assert.False(entry.Directory);
            // The CRC the device reports equals Externals.CalcCRC32 of the local copy.
            Assert.Equal(Externals.CalcCRC32(local), crc.Crc);
            Assert.Equal("line=1\n", File.ReadAllText(back));
            Assert.False(File.Exists(Path.Combine(Remote, "7", "cfg", "settings.xml")));
            Assert.True(Directory.Exists(Path.Combine(Remote, "7", "logs")));
            File.Delete(local);
            File.Delete(back);
        }

        [Fact]
        public void FileList_AttributesTestAsFlags()
        {
            Directory.CreateDirectory(Path.Combine(Remote, "cfg"));
            File.WriteAllText(Path.Combine(Remote, "cfg", "settings.xml"), "");
            var list = new FileList("/cfg");

            Assert.True(RunSequence(null, list).Success);

            var attr = (ELnFileAttr)((ELnFileData[])list.Data).Single(f => f.name == "settings.xml").attr;
            // HasFlag with two ORed flags passes only when both bits are set.
            Assert.True(attr.HasFlag(ELnFileAttr.LN_FILE_ATTR_OWNER_R | ELnFileAttr.LN_FILE_ATTR_OWNER_W));
            Assert.False(attr.HasFlag(ELnFileAttr.LN_FILE_ATTR_ALL_X));
        }

        [Fact]
        public void Paralell_RunsItsTransactionsOnlyThroughTheTunnel()
        {
            Directory.CreateDirectory(Path.Combine(Remote, "7"));
            var create = new CreateDir("/logs");

            var paralell = (Paralell)Run<TransactionCollBase>(done =>
            {
                // TargetId 7 sends the Paralell's transactions through the tunnel. The callback
                // fires once the whole collection is done.
                var coll = new Paralell(c => done(c), null, null, null) { TargetId = 7 };
                coll.Add(create);
                coll.Start();
            });

            Assert.True(paralell.Success);
            Assert.True(Directory.Exists(Path.Combine(Remote, "7", "logs")));
            // Nothing is created at the root, so the tunnel was the only route taken.
            Assert.False(Directory.Exists(Path.Combine(Remote, "logs")));
        }

        [Fact]
        public void FailedTransaction_StopsTheSequenceWithItsErrorCode()
        {
            var recv = new RecvFile("/cfg/missing.xml", Path.GetTempFileName());
            var after = new CreateDir("/after");

            // The sequence stops at the failing RecvFile, so CreateDir after it never completes.
            Assert.False(RunSequence(null, recv, after).Success);

            Assert.True(recv.Error);
            Assert.Equal((int)ELnDpErrorCodes.LN_DP_ERR_CODE_FILE_NOT_FOUND, recv.ErrorCode);
            Assert.Equal(TransactionErrorSourceType.TransactionError, recv.ErrorSource);
            Assert.False(after.IsCompleted);
            Assert.False(Directory.Exists(Path.Combine(Remote, "after")));
        }

        [Fact]
        public void UnknownTunnelAndFolderNotCreated_ReadAsTheirOwnErrorCodes()
        {
            // "/logs" already exists, so CreateDir fails with FILE_DIR_NOT_CREATED.
            Directory.CreateDirectory(Path.Combine(Remote, "logs"));
            var create = new CreateDir("/logs");
            var close = new TunelClose(5);

            // These run in separate sequences because a failure stops its sequence, and the second
            // transaction would otherwise never run.
            Assert.False(RunSequence(null, create).Success);
            Assert.False(RunSequence(null, close).Success);

            Assert.Equal(ELnDpErrorCodes.LN_DP_ERR_CODE_FILE_DIR_NOT_CREATED, (ELnDpErrorCodes)create.ErrorCode);
            Assert.Equal(ELnDpErrorCodes.LN_DP_ERR_CODE_UNKNOWN_TUNNEL, (ELnDpErrorCodes)close.ErrorCode);
            Assert.NotEqual(create.ErrorCode, close.ErrorCode);
        }

        [Fact]
        public void TunnelToAnAbsentPeer_FailsEveryTransaction()
        {
            var list = new FileList("/");
            var crc = new FileCRC("/a");

            // Target 99 has no folder under Remote.
            Assert.False(RunSequence(99, list, crc).Success);

            // Unlike FailedTransaction_StopsTheSequenceWithItsErrorCode, here both transactions
            // carry DEVICE_NOT_FOUND.
            Assert.All(new Transaction[] { list, crc }, t => Assert.Equal((int)ELnDpErrorCodes.LN_DP_ERR_CODE_DEVICE_NOT_FOUND, t.ErrorCode));
        }
    }
}
