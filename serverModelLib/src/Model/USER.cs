/*
 * Wraps a GenDbUSER row as a user with account, contact, status and SIP settings, plus eager links
 * to a role, lifts and lift groups. Scalar properties read from _row, and strings go through
 * GetStringColumnValue. A setter returns without effect on a read-only entity; otherwise it writes
 * the column by name and raises a change notification. Relation getters call CheckLazy with the
 * backing field name before returning. The online timestamp is stored as whole seconds since
 * 1970-01-01 UTC and is exposed as a local DateTime.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;


namespace serverModelLib.Model {

  public class USER : EntityBase<GenDbUSER, USER> {

    public string username {
      get { return GetStringColumnValue(_row.username); }
      set {
        // Writing to a read-only entity is a silent no-op here and in every setter below, so
        // callers must check IsReadOnly if the write matters.
        if (IsReadOnly) { return; }
        UpdateColumn("username", value);
        OnPropertyChanged("username");
      }
    }

    public string password {
      get { return GetStringColumnValue(_row.password); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("password", value);
        OnPropertyChanged("password");
      }
    }

    public string firstname {
      get { return GetStringColumnValue(_row.firstname); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("firstname", value);
        OnPropertyChanged("firstname");
      }
    }

    public string surname {
      get { return GetStringColumnValue(_row.surname); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("surname", value);
        OnPropertyChanged("surname");
      }
    }

    public string tel_num {
      get { return GetStringColumnValue(_row.tel_num); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("tel_num", value);
        OnPropertyChanged("tel_num");
      }
    }

    public string email {
      get { return GetStringColumnValue(_row.email); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("email", value);
        OnPropertyChanged("email");
      }
    }

    public string description {
      get { return GetStringColumnValue(_row.description); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("description", value);
        OnPropertyChanged("description");
      }
    }

    public int user_flags {
      get { return _row.user_flags; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("user_flags", value);
        OnPropertyChanged("user_flags");
      }
    }

    /// <summary>
    /// Read-only view of _lifts, created on the first read-only access and reused after that.
    /// </summary>
    private ReadOnlyObservableCollection<LIFT> _lifts_ro;
     /// <summary>
     /// The attribute names USER_LIFT as the link entity, user_id and lift_id as its key columns,
     /// and _users, with eager fetching.
     /// </summary>
     [ManyToMany(typeof(USER_LIFT), "user_id", "lift_id", "_users", 
      FetchType=FetchType.EAGER)]
    private ObservableCollection<LIFT> _lifts = new ObservableCollection<LIFT>();
    public ICollection<LIFT> lifts {
      get {
        // The check is given the backing field name, not the property name.
        CheckLazy("_lifts"); 
        // Read-only entities get a wrapper over the same collection, so later changes to _lifts
        // still show through it, but callers cannot add or remove items.
        if (IsReadOnly) { 
          if (_lifts_ro == null) {
            _lifts_ro = new ReadOnlyObservableCollection<LIFT>(_lifts);
          }
          return _lifts_ro; 
        }
        // Writable entities expose the live collection, so adding or removing items changes _lifts
        // itself.
        return _lifts;
      }
    }

    public string company {
      get { return GetStringColumnValue(_row.company); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("company", value);
        OnPropertyChanged("company");
      }
    }

    [ManyToOne("role", 
      FetchType=FetchType.EAGER)]
    private ROLE _role;
    public ROLE role {
      get { CheckLazy("_role"); return _role; }
      set { 
        if (IsReadOnly) { return; }
        // Both the field and the column are updated, so the getter and the row stay in step; the
        // column is addressed as "_role", the field's name.
        _role = value; 
        UpdateColumn("_role", value); 
        OnPropertyChanged("role");
      }
    }

    public int is_online {
      get { return _row.is_online; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("is_online", value);
        OnPropertyChanged("is_online");
      }
    }

    public System.DateTime last_time_online {
      get { 
        // The row holds seconds since the epoch. A stored 90 gives 1970-01-01 00:01:30;
        // ToLocalTime treats that unspecified-kind value as UTC and shifts it to the local zone.
        return (new System.DateTime(1970, 1, 1)).AddSeconds(_row.last_time_online).ToLocalTime();
      }
      set {
        if (IsReadOnly) { return; }
        // The value is converted to UTC first, so local and UTC inputs for the same instant give
        // the same count. For example, 1970-01-01 00:01:30 UTC gives 90, and the uint cast drops
        // any fraction of a second.
        UpdateColumn("last_time_online", (uint)(value.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 
          0, System.DateTimeKind.Utc)).TotalSeconds);
        OnPropertyChanged("last_time_online");
      }
    }

    public string sip_domain {
      get { return GetStringColumnValue(_row.sip_domain); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("sip_domain", value);
        OnPropertyChanged("sip_domain");
      }
    }

    public string sip_username {
      get { return GetStringColumnValue(_row.sip_username); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("sip_username", value);
        OnPropertyChanged("sip_username");
      }
    }

    public string sip_password {
      get { return GetStringColumnValue(_row.sip_password); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("sip_password", value);
        OnPropertyChanged("sip_password");
      }
    }

    public string sip_server {
      get { return GetStringColumnValue(_row.sip_server); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("sip_server", value);
        OnPropertyChanged("sip_server");
      }
    }

    public string sip_registrar {
      get { return GetStringColumnValue(_row.sip_registrar); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("sip_registrar", value);
        OnPropertyChanged("sip_registrar");
      }
    }

    public int sip_reg_timeout {
      get { return _row.sip_reg_timeout; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("sip_reg_timeout", value);
        OnPropertyChanged("sip_reg_timeout");
      }
    }

    public GenCP_RTP_TYPE sip_rtp_type {
      get { return _row.sip_rtp_type; }
      set {
        if (IsReadOnly) { return; }
        // Enum-typed columns pass the enum value as is to UpdateColumn.
        UpdateColumn("sip_rtp_type", value);
        OnPropertyChanged("sip_rtp_type");
      }
    }

    public GenCP_TRANSPORT_TYPE sip_transport_type {
      get { return _row.sip_transport_type; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("sip_transport_type", value);
        OnPropertyChanged("sip_transport_type");
      }
    }

    public int sip_rtp_port {
      get { return _row.sip_rtp_port; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("sip_rtp_port", value);
        OnPropertyChanged("sip_rtp_port");
      }
    }

    public int sip_port {
      get { return _row.sip_port; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("sip_port", value);
        OnPropertyChanged("sip_port");
      }
    }

    public int sip_use_local {
      get { return _row.sip_use_local; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("sip_use_local", value);
        OnPropertyChanged("sip_use_local");
      }
    }

    public string sip_authname {
      get { return GetStringColumnValue(_row.sip_authname); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("sip_authname", value);
        OnPropertyChanged("sip_authname");
      }
    }

    /// <summary>
    /// Cached read-only view of _lift_groups, created and reused the same way as _lifts_ro.
    /// </summary>
    private ReadOnlyObservableCollection<LIFT_GROUP> _lift_groups_ro;
     /// <summary>
     /// The link entity is LIFT_GROUP_USER, with key columns user_id and lift_group_id, also
     /// fetched eagerly.
     /// </summary>
     [ManyToMany(typeof(LIFT_GROUP_USER), "user_id", "lift_group_id", "_users", 
      FetchType=FetchType.EAGER)]
    private ObservableCollection<LIFT_GROUP> _lift_groups = new ObservableCollection<LIFT_GROUP>();
    public ICollection<LIFT_GROUP> lift_groups {
      get {
        CheckLazy("_lift_groups"); 
        // As with lifts, read-only callers get the cached wrapper, and writable callers get the
        // live collection.
        if (IsReadOnly) { 
          if (_lift_groups_ro == null) {
            _lift_groups_ro = new ReadOnlyObservableCollection<LIFT_GROUP>(_lift_groups);
          }
          return _lift_groups_ro; 
        }
        return _lift_groups;
      }
    }

    internal USER(ServerModel model, ModelMapper mapper) 
      : base(model, mapper) {

      // A new entity gets its defaults first and then bindEvents; the row-backed constructor below
      // skips defaults so that loaded values stay as they are.
      setDefaultValues();
      bindEvents();
    }

    internal USER(ServerModel model, ModelMapper mapper, GenDbUSER row) 
      : base(model, mapper, row) {

      bindEvents();

    }

    private void setDefaultValues() {
      // This goes through the property setter, so it writes the column and raises a notification,
      // but it is skipped if the entity is already read-only.
      sip_rtp_port = 0;
    }
    /// <summary>
    /// static new hides the inherited RowType member with this class's row type.
    /// </summary>
    public static new System.Type RowType = typeof(GenDbUSER);

  }

}
