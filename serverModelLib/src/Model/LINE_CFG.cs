/*
 * Exposes one generated row of per-line settings, plus an eagerly loaded reference to the shared
 * LINES_CFG row. Scalar getters read the row directly, with strings going through
 * GetStringColumnValue. The reference getter first calls CheckLazy with the underscored field name
 * and then returns the cached field. Every setter returns silently in read-only mode. Otherwise
 * the reference setter replaces its cache, and each setter calls UpdateColumn and then
 * OnPropertyChanged.
 */
using System;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
    /// <summary>
    /// Entity for the settings of a single line: SIP domain, credentials, server and registrar. It
    /// refers to the shared LINES_CFG it belongs to.
    /// </summary>
    public class LINE_CFG : EntityBase<GenDbLINE_CFG, LINE_CFG>
    {
        /// <summary>
        /// Generated row type wrapped by this entity.
        /// </summary>
        public static Type RowType = typeof(GenDbLINE_CFG);

        /// <summary>
        /// New entity; defaults are applied before events are bound.
        /// </summary>
        internal LINE_CFG(ServerModel model, ModelMapper mapper) : base(model, mapper)
        {
            setDefaultValues();
            bindEvents();
        }

        /// <summary>
        /// Existing row; stored values are kept as loaded.
        /// </summary>
        internal LINE_CFG(ServerModel model, ModelMapper mapper, GenDbLINE_CFG row)
            : base(model, mapper, row)
        {
            bindEvents();
        }

        /// <summary>
        /// Only the inactivity limit gets a default: 60000 ms, which is 60 s.
        /// </summary>
        private void setDefaultValues()
        {
                        // Assigned through the setter, so the default passes the IsReadOnly check
                        // and is written with UpdateColumn like any other change.
                        max_inactivity_duration_ms = 60000;
            }

                    public int active
                    {
                        // Read straight from the row as an int, with no default set for a new
                        // line.
                        get { return _row.active; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("active", value);
                            OnPropertyChanged("active");
                        }
                    }
        
                            /// <summary>
                            /// Eagerly loaded reference to the parent LINES_CFG, despite the "_id"
                            /// in its name.
                            /// </summary>
                            [ManyToOne("lines_cfg_id", FetchType = FetchType.EAGER)]
                    private LINES_CFG _lines_cfg_id;
                

                    public LINES_CFG lines_cfg_id
                    {
                        get
                        {
                            // Ensures the parent configuration is loaded before the field is
                            // returned.
                            CheckLazy("_lines_cfg_id");
                            // In a new entity the field starts as null; after that it holds
                            // whatever was last loaded or assigned.
                            return _lines_cfg_id;
                        }
                        set
                        {
                            if (IsReadOnly) return;

                            // The cache is updated first so the getter matches the value just
                            // written.
                            _lines_cfg_id = value;

                            // The mapper key is the underscored field name; the related entity is
                            // passed in, not an id.
                            UpdateColumn("_lines_cfg_id", value);
                            // The notification uses the property name lines_cfg_id, not the
                            // "_lines_cfg_id" key used for the column.
                            OnPropertyChanged("lines_cfg_id");
                        }
                    }
        
                    public string domain
                    {
                        // Domain, username, password, server and registrar are all read through
                        // GetStringColumnValue.
                        get { return GetStringColumnValue(_row.domain); }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("domain", value);
                            OnPropertyChanged("domain");
                        }
                    }
        
                    public string username
                    {
                        get { return GetStringColumnValue(_row.username); }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("username", value);
                            OnPropertyChanged("username");
                        }
                    }
        
                    public string password
                    {
                        get { return GetStringColumnValue(_row.password); }
                        set
                        {
                            if (IsReadOnly) return;

                            // The password is passed to UpdateColumn as given, with no
                            // transformation in this class.
                            UpdateColumn("password", value);
                            OnPropertyChanged("password");
                        }
                    }
        
                    public int max_inactivity_duration_ms
                    {
                        // A new entity reads 60000 here from the default, while a loaded row
                        // returns its stored value.
                        get { return _row.max_inactivity_duration_ms; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("max_inactivity_duration_ms", value);
                            OnPropertyChanged("max_inactivity_duration_ms");
                        }
                    }
        
                    public string server
                    {
                        get { return GetStringColumnValue(_row.server); }
                        set
                        {
                            if (IsReadOnly) return;

                            // Stored as given, with no address format checked here.
                            UpdateColumn("server", value);
                            OnPropertyChanged("server");
                        }
                    }
        
                    public string registrar
                    {
                        get { return GetStringColumnValue(_row.registrar); }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("registrar", value);
                            OnPropertyChanged("registrar");
                        }
                    }
        
                    public int outgoing_calls
                    {
                        // Raw int from the row, with no default for a new line.
                        get { return _row.outgoing_calls; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("outgoing_calls", value);
                            OnPropertyChanged("outgoing_calls");
                        }
                    }
        
                    public int reg_timeout
                    {
                        // reg_timeout has no default here, so a new line keeps the empty row's
                        // value until it is set.
                        get { return _row.reg_timeout; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("reg_timeout", value);
                            OnPropertyChanged("reg_timeout");
                        }
                    }
        
    }
}
