/*
 * Exposes one generated row of settings shared by the lines as plain properties, with no
 * references to other entities. Getters read the row directly, and strings go through
 * GetStringColumnValue. Every setter returns without effect in read-only mode; otherwise it calls
 * UpdateColumn and then OnPropertyChanged. A new entity gets its outgoing-call, clip, logging and
 * RTP port values by assignment through those same setters.
 */
using System;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
    /// <summary>
    /// Entity for shared line settings, including outgoing-call retry and RTP options; setters are
    /// ignored in read-only mode.
    /// </summary>
    public class LINES_CFG : EntityBase<GenDbLINES_CFG, LINES_CFG>
    {
        /// <summary>
        /// Generated row type for the shared line settings table.
        /// </summary>
        public static Type RowType = typeof(GenDbLINES_CFG);

        /// <summary>
        /// Defaults are applied only for a new entity, before events are bound.
        /// </summary>
        internal LINES_CFG(ServerModel model, ModelMapper mapper) : base(model, mapper)
        {
            setDefaultValues();
            bindEvents();
        }

        /// <summary>
        /// A loaded row keeps its stored values; no defaults are applied.
        /// </summary>
        internal LINES_CFG(ServerModel model, ModelMapper mapper, GenDbLINES_CFG row)
            : base(model, mapper, row)
        {
            bindEvents();
        }

        /// <summary>
        /// Defaults for a new configuration: 3 repeats at 10 s intervals, hang-up after 5 s, at
        /// most 8 calls at once, a clip length of 9, pjsip logging set to 1 and an RTP port of 0.
        /// These go through the setters, so they are also written as column updates.
        /// </summary>
        private void setDefaultValues()
        {
                        // Each default goes through its public setter and so passes the IsReadOnly
                        // check there. If the entity were already read-only, these lines would
                        // change nothing.
                        outgoing_calls_repeat_cnt = 3;
                    outgoing_calls_repeat_sec_interval = 10;
                    outgoing_calls_hangup_sec_interval = 5;
                    outgoing_calls_max_simultaneous_calls = 8;
                    clip_length = 9;
                    log_pjsip = 1;
                    // 0 is assigned explicitly, so UpdateColumn is called for rtp_port just like
                    // the other defaults.
                    rtp_port = 0;
            }

                    /// <summary>
                    /// active and local_port get no default, so a new entity keeps the empty row's
                    /// values for them.
                    /// </summary>
                    public int active
                    {
                        get { return _row.active; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("active", value);
                            OnPropertyChanged("active");
                        }
                    }
        
                    public int local_port
                    {
                        get { return _row.local_port; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("local_port", value);
                            OnPropertyChanged("local_port");
                        }
                    }
        
                    /// <summary>
                    /// Read as stored, so a new entity reports 3 here until it is changed.
                    /// </summary>
                    public int outgoing_calls_repeat_cnt
                    {
                        get { return _row.outgoing_calls_repeat_cnt; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("outgoing_calls_repeat_cnt", value);
                            OnPropertyChanged("outgoing_calls_repeat_cnt");
                        }
                    }
        
                    /// <summary>
                    /// The format text is stored as given; this class does not parse it.
                    /// </summary>
                    public string outgoing_calls_message_format
                    {
                        get { return GetStringColumnValue(_row.outgoing_calls_message_format); }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("outgoing_calls_message_format", value);
                            OnPropertyChanged("outgoing_calls_message_format");
                        }
                    }
        
                    /// <summary>
                    /// Defaults to 10 for a new entity, and the setter does not reject zero or
                    /// negative values.
                    /// </summary>
                    public int outgoing_calls_repeat_sec_interval
                    {
                        get { return _row.outgoing_calls_repeat_sec_interval; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("outgoing_calls_repeat_sec_interval", value);
                            OnPropertyChanged("outgoing_calls_repeat_sec_interval");
                        }
                    }
        
                    /// <summary>
                    /// Defaults to 5, and like the other ints it is stored without a range check.
                    /// </summary>
                    public int outgoing_calls_hangup_sec_interval
                    {
                        get { return _row.outgoing_calls_hangup_sec_interval; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("outgoing_calls_hangup_sec_interval", value);
                            OnPropertyChanged("outgoing_calls_hangup_sec_interval");
                        }
                    }
        
                    /// <summary>
                    /// Defaults to 8 for a new entity, and the setter accepts any int.
                    /// </summary>
                    public int outgoing_calls_max_simultaneous_calls
                    {
                        get { return _row.outgoing_calls_max_simultaneous_calls; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("outgoing_calls_max_simultaneous_calls", value);
                            OnPropertyChanged("outgoing_calls_max_simultaneous_calls");
                        }
                    }
        
                    /// <summary>
                    /// There is no default, so a new entity starts with the empty row's
                    /// destination.
                    /// </summary>
                    public string outgoing_calls_message_dest
                    {
                        get { return GetStringColumnValue(_row.outgoing_calls_message_dest); }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("outgoing_calls_message_dest", value);
                            OnPropertyChanged("outgoing_calls_message_dest");
                        }
                    }
        
                    /// <summary>
                    /// Defaults to 9, with no unit conversion on read or write.
                    /// </summary>
                    public int clip_length
                    {
                        get { return _row.clip_length; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("clip_length", value);
                            OnPropertyChanged("clip_length");
                        }
                    }
        
                    /// <summary>
                    /// This is an int rather than a bool; a new entity starts at 1, and any other
                    /// int is stored as given.
                    /// </summary>
                    public int log_pjsip
                    {
                        get { return _row.log_pjsip; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("log_pjsip", value);
                            OnPropertyChanged("log_pjsip");
                        }
                    }
        
                    /// <summary>
                    /// The RTP and transport modes are generated enums read straight from the row,
                    /// and no default is set for either here.
                    /// </summary>
                    public GenCP_RTP_TYPE rtp_type
                    {
                        get { return _row.rtp_type; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("rtp_type", value);
                            OnPropertyChanged("rtp_type");
                        }
                    }
        
                    public GenCP_TRANSPORT_TYPE transport_type
                    {
                        get { return _row.transport_type; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("transport_type", value);
                            OnPropertyChanged("transport_type");
                        }
                    }
        
                    /// <summary>
                    /// The certificate text is stored and returned as a plain string through the
                    /// usual string path, with no parsing in this class.
                    /// </summary>
                    public string certificate
                    {
                        get { return GetStringColumnValue(_row.certificate); }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("certificate", value);
                            OnPropertyChanged("certificate");
                        }
                    }
        
                    /// <summary>
                    /// A new entity writes 0 here through the defaults, and any other port number
                    /// is stored unchanged.
                    /// </summary>
                    public int rtp_port
                    {
                        get { return _row.rtp_port; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("rtp_port", value);
                            OnPropertyChanged("rtp_port");
                        }
                    }
        
    }
}
