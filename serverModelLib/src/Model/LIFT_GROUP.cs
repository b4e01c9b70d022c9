/*
 * Exposes one lift group row of type GenDbLIFT_GROUP as an entity, with scalar properties mapped
 * to row columns and navigation properties backed by attributed fields. A group can reference a
 * parent LIFT_GROUP and a PLAN. It also holds many-to-many collections of USER and PLAN entities,
 * linked through LIFT_GROUP_USER and LIFT_GROUP_PLAN. Each read of a relation or collection calls
 * CheckLazy first, and collections are handed out as read-only views when IsReadOnly is true. New
 * groups get default checking-call settings through the property setters before events are bound.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
    public class LIFT_GROUP : EntityBase<GenDbLIFT_GROUP, LIFT_GROUP>
    {
        public static Type RowType = typeof(GenDbLIFT_GROUP);

        /// <summary>
        /// Builds an entity without a supplied row. setDefaultValues runs before bindEvents, and
        /// because it assigns through the setters, each default goes through UpdateColumn and
        /// OnPropertyChanged like any other change.
        /// </summary>
        internal LIFT_GROUP(ServerModel model, ModelMapper mapper) : base(model, mapper)
        {
            setDefaultValues();
            bindEvents();
        }

        /// <summary>
        /// Skips setDefaultValues, so a loaded group keeps its stored periodicity and response type
        /// instead of having them overwritten.
        /// </summary>
        internal LIFT_GROUP(ServerModel model, ModelMapper mapper, GenDbLIFT_GROUP row)
            : base(model, mapper, row)
        {
            bindEvents();
        }

        private void setDefaultValues()
        {
                                                        // Assigns through the property setter, so nothing is
                                                        // stored if IsReadOnly is already true at
                                                        // construction.
                                                        tel_num_checking_call_periodicity = 72;
                            // This is stored as a plain string column, unlike
                            // tel_num_alarm_call_resp_type, which uses the
                            // GenALARM_CALL_EVALUATE_TYPE enum.
                            tel_num_checking_call_resp_type = "DB_ACCEPT";
                            }

                    public string name
                    {
                        get { return GetStringColumnValue(_row.name); }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("name", value);
                            OnPropertyChanged("name");
                        }
                    }
        
                            /// <summary>
                            /// A group may point to another LIFT_GROUP through the same ManyToOne
                            /// mechanism used for its other relations.
                            /// </summary>
                            [ManyToOne("lift_group", FetchType = FetchType.EAGER)]
                    private LIFT_GROUP _lift_group;
                

                    public LIFT_GROUP lift_group
                    {
                        get
                        {
                            CheckLazy("_lift_group");
                            return _lift_group;
                        }
                        set
                        {
                            if (IsReadOnly) return;

                            _lift_group = value;

                            // The relation is updated under the field name _lift_group, after the
                            // field itself has been assigned.
                            UpdateColumn("_lift_group", value);
                            OnPropertyChanged("lift_group");
                        }
                    }
        
                    public GenLIFT_TYPE lift_type
                    {
                        get { return _row.lift_type; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("lift_type", value);
                            OnPropertyChanged("lift_type");
                        }
                    }
        
                    public string lift_address
                    {
                        get { return GetStringColumnValue(_row.lift_address); }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("lift_address", value);
                            OnPropertyChanged("lift_address");
                        }
                    }
        
                            [ManyToOne("lift_plan", FetchType = FetchType.EAGER)]
                    private PLAN _lift_plan;
                

                    public PLAN lift_plan
                    {
                        get
                        {
                            CheckLazy("_lift_plan");
                            return _lift_plan;
                        }
                        set
                        {
                            if (IsReadOnly) return;

                            _lift_plan = value;

                            // As with lift_group, the field is set first and UpdateColumn gets the
                            // field name _lift_plan along with the PLAN entity.
                            UpdateColumn("_lift_plan", value);
                            OnPropertyChanged("lift_plan");
                        }
                    }
        
                    public int tel_num_checking_call_periodicity
                    {
                        get { return _row.tel_num_checking_call_periodicity; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("tel_num_checking_call_periodicity", value);
                            OnPropertyChanged("tel_num_checking_call_periodicity");
                        }
                    }
        
                    public GenALARM_CALL_EVALUATE_TYPE tel_num_alarm_call_resp_type
                    {
                        get { return _row.tel_num_alarm_call_resp_type; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("tel_num_alarm_call_resp_type", value);
                            OnPropertyChanged("tel_num_alarm_call_resp_type");
                        }
                    }
        
                    public string tel_num_checking_call_resp_type
                    {
                        get { return GetStringColumnValue(_row.tel_num_checking_call_resp_type); }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("tel_num_checking_call_resp_type", value);
                            OnPropertyChanged("tel_num_checking_call_resp_type");
                        }
                    }
        
                    public DateTime sch_first_run
                    {
                        // Reads seconds since the epoch. The epoch has unspecified kind, so
                        // ToLocalTime treats it as UTC; for example, 3600 becomes 01:00 UTC on
                        // 1970-01-01, shown in local time.
                        get { return new DateTime(1970, 01, 01).AddSeconds( _row.sch_first_run ).ToLocalTime(); }
                        set
                        {
                            if (IsReadOnly) return;

                            // Converts to UTC before subtracting the UTC epoch; the cast to uint
                            // drops fractions, so 1.5 seconds past the epoch is stored as 1.
                            UpdateColumn("sch_first_run", (uint)((value.ToUniversalTime() - new DateTime(1970, 01, 01, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds));
                            OnPropertyChanged("sch_first_run");
                        }
                    }
        
                    public int sch_attempts
                    {
                        get { return _row.sch_attempts; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("sch_attempts", value);
                            OnPropertyChanged("sch_attempts");
                        }
                    }
        
                            /// <summary>
                            /// The link type LIFT_GROUP_USER carries the lift_group_id and user_id
                            /// columns named here as the two sides of the join.
                            /// </summary>
                            [ManyToMany(typeof(LIFT_GROUP_USER), "lift_group_id","user_id", "_lift_groups", FetchType = FetchType.EAGER)] 
                        private ObservableCollection<USER> _users = new ObservableCollection<USER>();
                    
        /// <summary>
        /// Cached read-only wrapper, created on the first read-only access and reused after that.
        /// </summary>
        private ReadOnlyObservableCollection<USER> _users_ro;

                    /// <summary>
                    /// With no setter, callers cannot replace the collection; they add or remove
                    /// users in place while the entity is writable.
                    /// </summary>
                    public ICollection<USER> users
                    {
                        get
                        {
                            CheckLazy("_users");
                            if (IsReadOnly)
                            {
                                if (_users_ro == null)
                                {
                                    // ReadOnlyObservableCollection is a live view, so later
                                    // changes to _users still show through the cached wrapper.
                                    _users_ro =
                                        new ReadOnlyObservableCollection<USER>(_users);
                                }
                                return _users_ro;
                            }

                            // When the entity is writable, the ObservableCollection itself is
                            // returned, so edits made by callers land directly in _users.
                            return _users;
                        }
                    }
        
                    public int license_users
                    {
                        get { return _row.license_users; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("license_users", value);
                            OnPropertyChanged("license_users");
                        }
                    }
        
                    public int license_intercoms
                    {
                        get { return _row.license_intercoms; }
                        set
                        {
                            if (IsReadOnly) return;

                            UpdateColumn("license_intercoms", value);
                            OnPropertyChanged("license_intercoms");
                        }
                    }
        
                            /// <summary>
                            /// Plans use the LIFT_GROUP_PLAN link type, keyed by lift_group_id and
                            /// plan_id, in the same way as the users collection.
                            /// </summary>
                            [ManyToMany(typeof(LIFT_GROUP_PLAN), "lift_group_id","plan_id", "_lift_groups", FetchType = FetchType.EAGER)] 
                        private ObservableCollection<PLAN> _plans = new ObservableCollection<PLAN>();
                    
        private ReadOnlyObservableCollection<PLAN> _plans_ro;

                    public ICollection<PLAN> plans
                    {
                        get
                        {
                            // Uses the same read-only caching as users: one wrapper over _plans,
                            // built the first time it is needed.
                            CheckLazy("_plans");
                            if (IsReadOnly)
                            {
                                if (_plans_ro == null)
                                {
                                    _plans_ro =
                                        new ReadOnlyObservableCollection<PLAN>(_plans);
                                }
                                return _plans_ro;
                            }

                            return _plans;
                        }
                    }
        
    }
}
