/*
 * Uploads queued records to the server from a dedicated background thread that runs a small state
 * machine. Other threads change m_State under m_Lock through StartWaiting, StartSending and
 * FeedInfoFinished. MainProc polls about once a second, decides when a scheduled send or the
 * once-a-day info upload is due, and calls SendProc on its own thread. SendProc first makes sure a
 * client id exists: one request in plain mode, or a temp-id and challenge exchange through
 * Security otherwise. It then drains records into JSON packets capped near four fifths of the
 * maximum packet size and uploads them, holding each packet in m_Packet1/m_Packet2 until the
 * upload succeeds.
 */
using System;
using System.Net;
using System.Threading;

namespace MileFen
{
	/// <summary>
	/// Sender class is responsible for sendings MileFen data to the server.
	/// 
	/// It has its own thread that waits until somebody requests to send data in short.
	/// </summary>
	///
	public class Sender
	{
		/// <summary>
		/// Protocol version written as the "v" header field of every request built by
		/// CreateRequest.
		/// </summary>
		private const string c_Version = "1.1";

        /// <summary>
        /// Library instance that supplies the URL, intervals, application id, records and config
        /// saving; the sender calls back into it from its own thread.
        /// </summary>
        private MileFen m_StatLib;
		/// <summary>
		/// Persisted client id, security counter, last day-info sync time and daily send
		/// hour/minute; changes are written back through m_StatLib.SaveConfig.
		/// </summary>
		private Config m_Config;


        /// <summary>
        /// Typical path: Idle or WaitStart, then Start when due, optionally WaitDayInfo until
        /// FeedInfoFinished moves it to DayInfoFinished, then Sending inside SendProc, ending in
        /// Idle when nothing is left or WaitStart after an error.
        /// </summary>
        public enum SenderState
        {
            Idle = 0,
            WaitStart = 1,
            Start = 2,
            Sending = 3,
            WaitDayInfo = 4,
            DayInfoFinished = 5
        }

        /// <summary>
        /// Normal carries records under full headers; TempCid and Cid carry only a cidRequest
        /// object used to obtain a client id.
        /// </summary>
        public enum RequestType
        {
            Normal = 0,
            TempCid = 1,
            Cid = 2
        }


        /// <summary>
        /// Transitions from other threads happen under m_Lock, and MainProc and SendProc read it to
        /// decide what to do next.
        /// </summary>
        private SenderState m_State;
        /// <summary>
        /// Environment.TickCount deadline, as unsigned milliseconds, at which a WaitStart state
        /// turns into Start.
        /// </summary>
        private UInt32 m_NextStart;

        /// <summary>
        /// True from the moment MainProc decides day info is due until a send pass finds no more
        /// data, at which point LastSync is stamped.
        /// </summary>
        internal bool m_SendingDayInfo;
        /// <summary>
        /// True once the library has produced the day info, so MainProc does not ask FeedDayInfo
        /// again during the same cycle.
        /// </summary>
        internal bool m_DayInfoPresents;

        /// <summary>
        /// Plain assignment with no locking; callers that need an atomic check-and-set take m_Lock
        /// themselves.
        /// </summary>
        internal void SetState(SenderState state)
        {
            m_State = state;
        }

        /// <summary>
        /// returns true if sender is idle
        /// </summary>
        internal bool IsIdle()
        {
            return m_State == SenderState.Idle;
        }


        /// <summary>
        /// Guards the state checks and transitions in StartWaiting, StartSending, FeedInfoFinished
        /// and the scheduling block of MainProc.
        /// </summary>
        private Object m_Lock;
        /// <summary>
        /// Never reset after creation and set only by Exit, so after exit MainProc's one-second
        /// wait returns at once.
        /// </summary>
        private ManualResetEvent m_Event;

        /// <summary>
        /// Created at the start of each SendProc run and disposed at its end; Exit calls
        /// CancelAsync on it when it is set.
        /// </summary>
        private System.Net.WebClient m_Wc;
		/// <summary>
		/// Non-null during a SendProc run when the library returns a security setting; uploads then
		/// go through Security.SendPacket with a cid and a counter value.
		/// </summary>
		private Security m_Security;

        /// <summary>
        /// Size at which the record loop stops filling a packet. CreateRequest sets it with integer
        /// steps: 1000 gives (1000/5)*4 = 800, and 12 gives 2*4 = 8.
        /// </summary>
        int m_PacketTreshold;
        /// <summary>
        /// Packet text before the send-time insertion point; non-null means a packet is pending,
        /// and the next send pass resends it instead of reading new records.
        /// </summary>
        internal string m_Packet1;
        /// <summary>
        /// Packet text after the send-time insertion point, or null when no "sended" field was
        /// found and m_Packet1 holds the whole request.
        /// </summary>
        internal string m_Packet2;

        /// <summary>
        /// Builds the sender without starting the thread, so Start must be called afterwards; the
        /// state begins as Idle with both day-info flags cleared.
        /// </summary>
        internal Sender(MileFen statlib, Config config)
        {
            m_StatLib = statlib;
            m_Config = config;

            m_Running = true;
            m_FirstCheck = true;

            m_Lock = new Object();
            m_Event = new ManualResetEvent(false);

            m_State = SenderState.Idle;

            m_SendingDayInfo = false;
            m_DayInfoPresents = false;

            m_Thread = new System.Threading.Thread(new System.Threading.ThreadStart(MainProc));

            // Base for the hex second counts written by PutTimeStamp and into the "sended" field.
            m_Epoch = new DateTime(2015, 1, 1);
        
        }

        /// <summary>
        /// Start Sender
        /// </summary>
        /// <param name="send">if it starts with send it immediately sends the records</param>
        internal void Start(bool send)
        {
            // With send set, the deadline is the current tick, so the first MainProc pass promotes
            // WaitStart to Start; otherwise the thread begins Idle and waits for a schedule or for
            // day info.
            if (send)
            {
                m_NextStart = (uint)Environment.TickCount;
                SetState(SenderState.WaitStart);
            }

            // let the thread start
            m_Thread.Start();
        }

        /// <summary>
        /// Next time sender should try to send records
        /// </summary>
        internal void StartWaiting()
        {
            // Only an Idle sender is scheduled, so an existing WaitStart deadline is never pushed
            // back and a running send is not disturbed; with a send interval of 60000 the start
            // becomes due one minute from now.
            lock (m_Lock)
            {
                if (m_State == SenderState.Idle)
                {
                    m_NextStart = (uint)Environment.TickCount;
                    m_NextStart += (uint)m_StatLib.GetSendInterval();
                    SetState(Sender.SenderState.WaitStart);
                }
            }
        }

        /// <summary>
        /// Do not bother with interval, start sending now
        /// </summary>
        internal void StartSending()
        {
            // Skips any wait from Idle or WaitStart; in Start, Sending or the day-info states the
            // call has no effect.
            lock (m_Lock)
            {
                if (m_State == SenderState.Idle || m_State == SenderState.WaitStart)
                {
                    SetState(Sender.SenderState.Start);
                }
            }
        }

		/// <summary>
		/// Exit this sender
		/// </summary>
        internal void Exit()
        {
            // Clearing m_Running ends MainProc's loop after its current pass and makes SendProc
            // return at its m_Running checks; setting the event cuts short the one-second wait.
            m_Running = false;

            m_Event.Set();

            // cancel eventual upload thread
            if (m_Wc != null)
            {
                m_Wc.CancelAsync();
            }

            m_Security = null;
        }

        /// <summary>
        /// Cleared only by Exit; MainProc and SendProc read it without locking.
        /// </summary>
        bool m_Running;
        /// <summary>
        /// True until the end of the first MainProc pass; on that pass day info goes out at once if
        /// LastSync has an earlier date, ignoring the configured hour.
        /// </summary>
        bool m_FirstCheck;

        System.Threading.Thread m_Thread;

        DateTime m_Epoch;

        /// <summary>
        /// Accepts Start as well as WaitDayInfo. If this runs before MainProc takes the lock to
        /// switch to WaitDayInfo, the state becomes DayInfoFinished, and MainProc's re-check for
        /// Start then leaves it alone.
        /// </summary>
        internal void FeedInfoFinished()
        {
            lock (m_Lock)
            {
                if (m_State == SenderState.WaitDayInfo || m_State == SenderState.Start)
                {
                    SetState(SenderState.DayInfoFinished);
                }
            }
        }

        /// <summary>
        /// For Normal it writes and closes the headers object, leaving the writer at top level so
        /// SendProc can append record arrays. For TempCid and Cid it closes the headers after v and
        /// tid and adds a cidRequest object.
        /// </summary>
        private JsonWriter CreateRequest(RequestType type)
        {
            JsonWriter writer = new JsonWriter();

            // Recomputed on every request, so a changed maximum size takes effect at the next
            // packet.
            m_PacketTreshold = (m_StatLib.GetPacketMaxSize() / 5) * 4;

            writer.AddObject("headers");

            writer.Add("v", c_Version);
            writer.Add("tid", m_StatLib.GetApplicationId());

            if (type == RequestType.Normal)
            {
                writer.Add("cid", m_Config.m_Cid);
                // Empty placeholder; SendProc splits the finished text right after its opening
                // quote and inserts the current time there at upload.
                writer.Add("sended", "");

                // Adds a ti field only when the day-info creation time is set, then clears it so
                // only this Normal request carries it.
                PutTimeStamp(writer, m_StatLib.m_FeedDayInfoCreated);
                m_StatLib.m_FeedDayInfoCreated = DateTime.MinValue;

                string tz;

                // Offset is written as signed whole minutes: UTC+5:30 gives +330 and UTC-5 gives
                // -300.
                if (m_StatLib.m_FakeTz == null)
                {
                    TimeSpan offset = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
                    int minutes = (int)offset.TotalMinutes;
                    if (minutes < 0)
                    {
                        tz = string.Format("-{0}", -minutes);
                    }
                    else
                    {
                        tz = string.Format("+{0}", minutes);
                    }
                }
                else
                {
                    tz = m_StatLib.m_FakeTz;
                }

                writer.Add("tz", tz);

                // Override fields are added only when they are set on the library; f_dat uses
                // day-month-year order.
                if (m_StatLib.m_FakeCountry != null)
                {
                    writer.Add("f_cnt", m_StatLib.m_FakeCountry);
                }
                if (m_StatLib.m_FakeRegion != null)
                {
                    writer.Add("f_reg", m_StatLib.m_FakeRegion);
                }
                if (m_StatLib.m_FakeCity != null)
                {
                    writer.Add("f_cit", m_StatLib.m_FakeCity);
                }
                if (m_StatLib.m_HasFakeDate)
                {
                    writer.Add("f_dat", m_StatLib.m_FakeDate.ToString("dd-MM-yyyy"));
                }
                writer.EndLevel();
            }
            else
            {
                // Id requests send only v and tid as headers.
                writer.EndLevel();

                writer.AddObject("cidRequest");

                if (type == RequestType.TempCid)
                {
                    // isTemp is present only for TempCid; a Cid request sends an empty cidRequest
                    // object.
                    writer.Add("isTemp", true);
                }

                writer.EndLevel();
            }

            return writer;

        }

        /// <summary>
        /// Used to report a request as text/plain after a protocol error; a WebException from this
        /// upload is dropped.
        /// </summary>
        private void SendPlainText(string text)
        {
            try
            {
                m_Wc.Headers[HttpRequestHeader.ContentType] = "text/plain";
                m_Wc.UploadString(m_StatLib.GetUrl(), text);
            }
            catch (WebException)
            {
                // blackhole
                return;
            }
        }

        /// <summary>
        /// Schedules a retry after GetTryInterval milliseconds by going to WaitStart, which also
        /// ends SendProc's send loop because that loop runs only while the state is Sending.
        /// </summary>
        private void SetErrorInterval()
        {
            uint interval = (uint)m_StatLib.GetTryInterval();
            m_NextStart = (uint)Environment.TickCount;
            m_NextStart += interval;
            SetState(SenderState.WaitStart);
        }

        /// <summary>
        /// Writes the stamp as whole seconds since m_Epoch in uppercase hex, so 3600 seconds gives
        /// "E10"; DateTime.MinValue means no stamp and writes nothing.
        /// </summary>
        private void PutTimeStamp(JsonWriter writer, DateTime stamp)
        {
            if (stamp == DateTime.MinValue)
            {
                return;
            }

            TimeSpan diff = stamp - m_Epoch;
            writer.Add("ti", ((int)diff.TotalSeconds).ToString("X"));
        }

        /// <summary>
        /// Runs on the sender thread with the state already set to Sending. Each run creates a
        /// fresh WebClient, obtains a client id if none is stored, then builds and uploads packets.
        /// It stops when no data remains or when an error moves the state out of Sending.
        /// </summary>
        private void SendProc()
        {
            m_Wc = new System.Net.WebClient();

            if (m_StatLib.GetSecurity() != null)
            {
                // HTTPS
                m_Security = new Security(m_StatLib.GetSecurity());
            }
            else
            {
                m_Security = null;
            }


            // no client ID, ensure we have some
            if (m_Config.m_Cid == null || m_Config.m_Cid.Equals(string.Empty))
            {
                // Any failure while getting the id, including a null reply from Security, lands in
                // the catch below and schedules a retry.
                try
                {
                    string response;

                    JsonReader reader = new JsonReader();

                    //
                    // Get client ID from server
                    //

                    if (m_Security == null)
                    {
                        // Plain mode needs one request: a Cid request posted as JSON.
                        string text = CreateRequest(RequestType.Cid).GetResult();
                        m_Wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                        response = m_Wc.UploadString(m_StatLib.GetUrl(), text);
                    }
                    else
                    {
                        // Secure mode first sends a TempCid request with no cid and counter "0".
                        // The reply must carry both a cid and a challenge, and these are used to
                        // send the real Cid request.
                        string text = CreateRequest(RequestType.TempCid).GetResult();
                        response = m_Security.SendPacket(m_Wc, m_StatLib, text, null, "0");

                        if (response == null)
                        {
                            throw new SystemException("Authorization failed.");
                        }

                        if (!m_Running)
                        {
                            // exiting
                            return;
                        }

                        // 
                        // continue with real CID request
                        //

                        string cid = null;
                        string challenge = null;

                        // Scans every key of the reply; if a key repeats, the last value wins.
                        bool next = reader.GetFirst(response);
                        while (next)
                        {
                            if (reader.m_Key.Equals("cid"))
                            {
                                cid = reader.m_Val;
                            }
                            else if (reader.m_Key.Equals("challenge"))
                            {
                                challenge = reader.m_Val;
                            }
                            next = reader.GetNext();
                        }

                        if (cid == null || challenge == null)
                        {
                            throw new SystemException("Cid or challenge missing.");
                        }

                        text = CreateRequest(RequestType.Cid).GetResult();
                        response = m_Security.SendPacket(m_Wc, m_StatLib, text, cid, challenge);

                        if (response == null)
                        {
                            throw new SystemException("Authorization failed.");
                        }
                    }

                    //
                    // analyse response
                    //

                    bool more = reader.GetFirst(response);
                    // Stores the first cid found and restarts the security counter at 0, saving
                    // both before any data is sent.
                    while (more)
                    {
                        if (reader.m_Key.Equals("cid"))
                        {
                            m_Config.m_Cid = reader.m_Val;
                            m_Config.m_SecCounter = 0;
                            m_StatLib.SaveConfig();
                            break;
                        }
                        more = reader.GetNext();
                    }

                    // If no cid key was in the response, m_Cid is still null or empty; both
                    // cases schedule a retry here.
                    if (m_Config.m_Cid == null || m_Config.m_Cid.Equals(string.Empty))
                    {
                        SetErrorInterval();

                        return;
                    }
                }
                catch
                {
                    SetErrorInterval();
                    
                    return;
                }
            }

            if (!m_Running)
            {
                // we and gone
                return;
            }
            //
            // send data to server until there are any data or until we ran out of packet limit
            //
            if (m_Config.m_Cid != null && !m_Config.m_Cid.Equals(string.Empty))
            {
                // Each pass sends one packet; the loop goes on only while no error or empty pass
                // has moved the state away from Sending.
                while (m_State == SenderState.Sending)
                {
                    JsonWriter writer = null;
                    bool dataPresent = false;

                    // A leftover m_Packet1 from a failed upload is resent before any new records
                    // are read from the library.
                    if (m_Packet1 == null)
                    {
                        // prepare packet

                        // append all available records to their corresponding arrays
                        RecordData recordData = m_StatLib.GetRecords();
                        int sizeType = recordData.RecordTypesCount();

                        dataPresent = false;

                        writer = CreateRequest(RequestType.Normal);

                        // Each record type with data becomes a JSON array named by
                        // RecordTypesGetName, holding one object per record with an optional ti
                        // and the record's own fields.
                        for (int i = 0; i < sizeType; i++)
                        {
                            if (recordData.RecordTypeHasData(i))
                            {
                                writer.AddArray(recordData.RecordTypesGetName(i));

                                bool packetFull = false;

                                Record record = recordData.RecordGet(i);
                                while (record != null)
                                {
                                    dataPresent = true;

                                    //
                                    // append record
                                    //

                                    writer.AddObject(null);

                                    PutTimeStamp(writer, record.m_Time);

                                    record.ToJson(writer);

                                    writer.EndLevel();

                                    //
                                    // check for packet treeshold
                                    //

                                    if (writer.GetActSize() < m_PacketTreshold)
                                    {
                                        // Below the threshold another record is fetched; the
                                        // record that crosses it stays in the packet, so a packet
                                        // can exceed m_PacketTreshold by the size of that last
                                        // record.
                                        record = recordData.RecordGet(i);
                                    }
                                    else
                                    {
                                        // no - send it
                                        packetFull = true;
                                        break;
                                    }
                                }

                                // A full packet stops all record types at once; the remaining
                                // records and types are picked up on the next pass of the send
                                // loop.
                                if (packetFull)
                                {
                                    break;
                                }

                                writer.EndLevel();
                            }
                        }

                    }
                    else
                    {
                        // writer stays null in this branch, so the split step below is skipped and
                        // the stored parts are reused.
                        dataPresent = true;
                    }


                    if (dataPresent)
                    {
                        // we have some data, send it

                        string req = null;

                        try
                        {
                            string response;


                            //
                            // prepare packet for sending
                            //
                            if (writer != null)
                            {
                                req = writer.GetResult();

                                // find where the sended goes
                                int index = req.IndexOf("\"sended\":\"");

                                if (index < 0)
                                {
                                    // sended wasnt found, send all text
                                    m_Packet1 = req;
                                    m_Packet2 = null;
                                }
                                else
                                {
                                    // otherwise split text into two parts, in between we put timestamp
                                    // that is for security so any additional time is not taken into account

                                    // we have to add sended length (10)
                                    index += 10;

                                    // For ...,"sended":"",... the index ends up at the empty
                                    // value, so m_Packet1 ends with the opening quote and
                                    // m_Packet2 starts with the closing quote.
                                    m_Packet1 = req.Substring(0, index);
                                    m_Packet2 = req.Substring(index);
                                }
                            }

                            // The time is inserted on every attempt, so a resent packet carries
                            // the time of its latest upload, not of its first.
                            if (m_Packet2 == null)
                            {
                                req = m_Packet1;
                            }
                            else
                            {
                                // we have one case only - plaintext - now, so we put current time
                                TimeSpan diff = DateTime.Now - m_Epoch;
                                // Same seconds-since-m_Epoch hex format as PutTimeStamp: 255
                                // seconds becomes "FF".
                                req = m_Packet1 + ((int)diff.TotalSeconds).ToString("X") + m_Packet2;
                            }

                            // send packet(HTTP or HTTPS)
                            if (m_Security == null)
                            {
                                m_Wc.Headers[HttpRequestHeader.ContentType] = "application/json";

                                response = m_Wc.UploadString(m_StatLib.GetUrl(), req);
                            }
                            else
                            {
                                // The counter goes out in lowercase hex from the "x" format: 255
                                // becomes "ff".
                                string counter = m_Config.m_SecCounter.ToString("x");
                                counter.ToLower();

                                response = m_Security.SendPacket(m_Wc, m_StatLib, req, m_Config.m_Cid, counter);

                                if (response == null)
                                {
                                    throw new SystemException("Authorization failed.");
                                }
                            }

                            // packet had been sent, we can forget it
                            m_Packet1 = null;
                            m_Packet2 = null;

                            var reader = new JsonReader();


                            // retrieve result analyze
                            bool next = reader.GetFirst(response);
                            // Only the first id key is examined. On "0" with security active, the
                            // counter advances and is saved, wrapping to 0 once it passes
                            // 2000000000.
                            while (next)
                            {
                                if (reader.m_Key.Equals("id"))
                                {
                                    if (reader.m_Val.Equals("0"))
                                    {
                                        // counter is accepted
                                        if (m_Security != null)
                                        {
                                            m_Config.m_SecCounter += 1;
                                            if (m_Config.m_SecCounter > 2000000000)
                                            {
                                                m_Config.m_SecCounter = 0;
                                            }
                                            m_StatLib.SaveConfig();
                                        }
                                    }

                                    // Clearing the cid and counter before throwing makes the catch
                                    // schedule a retry, and the next SendProc run then requests a
                                    // fresh client id.
                                    if (reader.m_Val.Equals("112"))
                                    {
                                        // unknown client id
                                        // send new request for clientid

                                        m_Config.m_SecCounter = 0;
                                        m_Config.m_Cid = null;
                                        m_StatLib.SaveConfig();
                                        throw new SystemException("Unknown probe on server.");
                                    }
                                    break;
                                }
                                next = reader.GetNext();
                            }
                        }
                        catch (Exception e)
                        {
                            // A protocol error drops the packet and leaves the state at Sending,
                            // so the loop continues with the next batch of records. Any other
                            // failure keeps m_Packet1 and m_Packet2 and goes to WaitStart, so the
                            // same packet is resent later.
                            if (e is WebException && ((WebException)e).Status == WebExceptionStatus.ProtocolError)
                            {
                                // maybe server doesnt support https, send some plain text
                                if (m_StatLib.GetSecurity() == null && req != null)
                                {
                                    // req is null only when the failure happened before the
                                    // request text was put together in this pass.
                                    SendPlainText(req);
                                }

                                // dont repeat packet, we cant do much at the moment
                                m_Packet1 = null;
                                m_Packet2 = null;

                                // retry is pointless now - but we should retry later
                            }
                            else
                            {
                                // oops we have a problem, disks full, Database or weather, or something else wrong,
                                // do something for retry

                                SetErrorInterval();
                            }
                        }
                    }
                    else
                    {
                        // nothing to send, and so we exit
                        SetState(Sender.SenderState.Idle);

                        // if dayinfo is sending, it is complted
                        if (m_SendingDayInfo)
                        {
                            // The day-info cycle counts as complete only when a pass finds nothing
                            // left to send; stamping LastSync stops MainProc from starting another
                            // cycle until the date changes.
                            m_SendingDayInfo = false;
                            m_DayInfoPresents = false;

                            m_Config.m_LastSync = DateTime.Now;
                            m_StatLib.SaveConfig();
                        }

                        break;
                    }
                }
            }
            
            // The WebClient is disposed here so the next run starts with a new one.
            if (m_Wc != null)
            {
                m_Wc.Dispose();
                m_Wc = null;
            }

            if (m_Security != null)
            {
                m_Security = null;
            }
        }

        /// <summary>
        /// 
        /// Main procedure - is in sender thread
        /// 
        /// </summary>
        private void MainProc()
        {
            // Each pass decides under m_Lock whether a start is due, feeds day info if needed,
            // then runs SendProc synchronously, so no new decision is made while a send is in
            // progress.
            while (m_Running)
            {
                bool needsend = false;

                lock (m_Lock)
                {
                    if (m_State == SenderState.Idle || m_State == SenderState.WaitStart)
                    {
                        bool startday = false;

                        // try feeding daily info if applicable
                        if (!m_SendingDayInfo)
                        {
                            DateTime now = DateTime.Now;
                            // Day info is due only when today's date differs from the date of the
                            // last completed sync.
                            if (!now.Date.Equals(m_Config.m_LastSync.Date))
                            {
                                // it is time for sending information

                                if (m_FirstCheck)
                                {
                                    // the application as just been started, so start immediatelly
                                    startday = true;
                                }
                                else
                                {
                                    // check if the time for sending has passed
                                    double diff = (now - m_Config.m_LastSync).TotalHours;

                                    // LastSync yesterday at 22:00, a configured time of 09:00 and
                                    // now 08:30 give a 10.5 hour gap inside 0 to 24, and hour 8 is
                                    // before 9, so nothing starts until 09:00.
                                    if (diff < 0 || diff > 24)
                                    {
                                        // if for some reason the last sync is set to incorrect value
                                        startday = true;
                                    }
                                    else
                                    {
                                        if (now.Hour > m_Config.m_Hour ||
                                            (now.Hour == m_Config.m_Hour && now.Minute >= m_Config.m_Min))
                                        {
                                            startday = true;
                                        }
                                    }
                                }
                            }

                            // An Idle sender starts right away; a WaitStart sender keeps its
                            // deadline, and the day info goes out when that timed start arrives.
                            if (startday)
                            {
                                // if idle, start now
                                if (m_State == SenderState.Idle)
                                {
                                    m_State = SenderState.Start;
                                }

                                m_SendingDayInfo = true;
                            }
                        }

                        if (m_State == SenderState.WaitStart)
                        {
                            // TickCount is cast to uint like m_NextStart, so both sides compare as
                            // unsigned milliseconds.
                            if (m_NextStart <= (uint)Environment.TickCount)
                            {
                                m_State = SenderState.Start;
                            }
                        }
                    }

                    // Cleared on every pass, so the immediate-start rule applies only to the
                    // first.
                    m_FirstCheck = false;
                }

                // These checks run outside the lock, and another thread may change the state
                // between them; that is why the switch to WaitDayInfo below re-checks Start under
                // m_Lock.
                if (m_State == SenderState.Start)
                {
                    // if dayinfo is sending, and dayinfo waits to be obtained, ask for it
                    if (m_SendingDayInfo && !m_DayInfoPresents)
                    {
                        // True means the day info is ready to send now; false means it will be
                        // signalled later through FeedInfoFinished.
                        if (m_StatLib.FeedDayInfo())
                        {
                            // day info is ready, send it
                            needsend = true;
                            m_DayInfoPresents = true;
                        }
                        else
                        {
                            lock (m_Lock)
                            {
                                if (m_State == SenderState.Start)
                                {
                                    // someone will call finish
                                    // we wait for this
                                    SetState(SenderState.WaitDayInfo);
                                }
                            }
                        }
                    }
                    else
                    {
                        needsend = true;
                    }
                }

                // Set by FeedInfoFinished; marking the day info present keeps a later Start from
                // requesting it again.
                if (m_State == SenderState.DayInfoFinished)
                {
                    m_DayInfoPresents = true;
                    needsend = true;
                }

                if (needsend)
                {
                    // Sending must be set before SendProc, because its loop runs only while the
                    // state stays Sending.
                    SetState(SenderState.Sending);
                    SendProc();
                }

                // Waits up to 1000 ms; the event set by Exit ends the wait early.
                m_Event.WaitOne(1000);
            }
        }
    }
}
