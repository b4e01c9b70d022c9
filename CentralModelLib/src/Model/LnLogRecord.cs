/*
 * Holds the time, level, group id and message of one log message, taken from an LnLogMsg once and
 * read-only afterwards.
 */
using System;
using pclibCS.External;

namespace CentralModelLib.Model
{
    /// <summary>
    /// One record of the unit's log.
    /// </summary>
    public class LnLogRecord
    {
        /// <summary>
        /// Only this constructor sets the four values; their private setters keep them fixed once
        /// the record exists.
        /// </summary>
        public LnLogRecord(LnLogMsg msg)
        {
            TimeProp = msg.Time;
            LevelProp = msg.Level;
            GroupIdProp = msg.GroupId;
            MessageProp = msg.Message;
        }

        public DateTime TimeProp { get; private set; }
        public ELnLogLevel LevelProp { get; private set; }
        public byte GroupIdProp { get; private set; }
        public string MessageProp { get; private set; }
    }
}
