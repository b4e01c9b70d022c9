/*
 * Supplies the message coding and payload extraction that the CPC exchange in CPCProcessorBase
 * calls, using the standard constant set and passing true to the shared codec routines.
 */
using static pjsipLibCS.External;

namespace Communicator.CallProcessor
{
    public class CPCKoneProcessor : CPCProcessorBase
    {
        public CPCKoneProcessor(IPhoneClient client)
            : base(client, "CPC Kone processor") {}

        #region CPC
        protected override string EncodeMsg(string msg)
        {
            return CPCEncodeMsg(msg, true);
        }

        protected override bool DecodeMsg(string msg, out string decodedMsg)
        {
            return CPCDecodeMsg(msg, out decodedMsg, true);
        }

        protected override string ExtractData(string msg, string alarmAns)
        {
            // Skips the answer prefix plus SerialNrOffset + 1 characters: with a 2-character
            // prefix and offset 3, "AB1234567" yields "567". A message exactly that long yields an
            // empty string, and a shorter one yields null.
            return msg.Length < alarmAns.Length + CONSTANTS.SerialNrOffset + 1
                   ? null
                   : msg.Substring(alarmAns.Length + CONSTANTS.SerialNrOffset + 1);
        }

        public override bool CompareLiftIdWithDtmfData(string liftId, pclibCS.Generated.GeneratedTables.GenALARM_CALL_EVALUATE_TYPE callEvaluteType)
        {
            var serialNumber = DtmfData;
            // The serial is the data up to the first 'A', or all of it. A null DtmfData matches
            // only a null liftId.
            if (DtmfData != null && DtmfData.Contains("A")) {
                serialNumber = DtmfData.Substring(0, DtmfData.IndexOf('A'));
            }
            return liftId == serialNumber;
        }
        #endregion CPC
    }
}
