using System.Linq;
using pclibCS.Generated;
using static pjsipLibCS.External;

namespace Communicator.CallProcessor
{
    public class CPCAntennaProcessor : CPCProcessorBase
    {
        /// <summary>
        /// Antenna units use their own constant set, which the base reads through Constants for
        /// commands, timeouts and the error limit.
        /// </summary>
        public override CPCConstants Constants
        {
            get { return CONSTANTS_ANTENNA; }
        }

        public CPCAntennaProcessor(IPhoneClient client)
            : base(client, "CPC Antenna processor")
        {
        }

        #region CPC
        protected override string EncodeMsg(string msg)
        {
            return CPCEncodeMsg(msg, false);
        }

        protected override bool DecodeMsg(string msg, out string decodedMsg)
        {
            return CPCDecodeMsg(msg, out decodedMsg, false);
        }

        protected override string ExtractData(string msg, string alarmAns)
        {
            // The data is what follows the alarm answer prefix; a reply no longer than the prefix
            // yields null.
            return msg.Length <= alarmAns.Length ? null : msg.Substring(alarmAns.Length);
        }

        /// <summary>
        /// For CPCEXT calls the serial starts at SerialNrOffsetExt, otherwise at 0, and it ends at
        /// the first 'A' or at the end of the data. A null DtmfData matches only a null liftId; data
        /// that ends or has its 'A' before the offset holds no serial and matches none.
        /// </summary>
        public override bool CompareLiftIdWithDtmfData(string liftId, GeneratedTables.GenALARM_CALL_EVALUATE_TYPE callEvaluteType)
        {
            string serialNumber = DtmfData;
            if (DtmfData != null)
            {
                var offset = callEvaluteType == GeneratedTables.GenALARM_CALL_EVALUATE_TYPE.DB_CPC_ANTENNA_EXT ? Constants.SerialNrOffsetExt : 0;
                if (DtmfData.Length < offset || DtmfData.Contains('A') && DtmfData.IndexOf('A') < offset)
                {
                    return false;
                }

                serialNumber = DtmfData.Contains('A') ? DtmfData.Substring(offset, DtmfData.IndexOf('A') - offset) : DtmfData.Substring(offset);
            }

            return liftId == serialNumber;
        }
        #endregion CPC
    }
}
