/*
 * Presents one lift row as a bindable entity. Scalar properties read the generated row in _row and
 * write through UpdateColumn by column name. Reference properties are backed by private fields
 * tagged ManyToOne or ManyToMany, and each getter calls CheckLazy with the field's name before
 * returning it. Every setter checks IsReadOnly first, then updates state, then raises
 * PropertyChanged under the public property name. The two internal constructors differ only in
 * that the new-entity one also runs setDefaultValues before binding events.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;


namespace serverModelLib.Model {

  /// <summary>
  /// Lift entity. Scalar setters are ignored while read-only; users is the inverse side of
  /// USER.lifts through USER_LIFT, and lift_group, plan and tel_num are many-to-one references.
  /// </summary>
  public class LIFT : EntityBase<GenDbLIFT, LIFT> {

    /// <summary>
    /// Each string column follows this pattern. The getter goes through GetStringColumnValue, and
    /// the setter passes UpdateColumn a column name equal to the property name, then notifies with
    /// that same name.
    /// </summary>
    public string name {
      get { return GetStringColumnValue(_row.name); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("name", value);
        OnPropertyChanged("name");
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

    public string lift_id {
      get { return GetStringColumnValue(_row.lift_id); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("lift_id", value);
        OnPropertyChanged("lift_id");
      }
    }

    public string ip_address {
      get { return GetStringColumnValue(_row.ip_address); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("ip_address", value);
        OnPropertyChanged("ip_address");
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

    public string address {
      get { return GetStringColumnValue(_row.address); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("address", value);
        OnPropertyChanged("address");
      }
    }

    public string geocode {
      get { return GetStringColumnValue(_row.geocode); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("geocode", value);
        OnPropertyChanged("geocode");
      }
    }

    public string local_plan {
      get { return GetStringColumnValue(_row.local_plan); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("local_plan", value);
        OnPropertyChanged("local_plan");
      }
    }

    /// <summary>
    /// Created on the first read-only access and then reused, so every reader gets the same wrapper
    /// instance. Because it wraps _users, it reflects later changes to that collection.
    /// </summary>
    private ReadOnlyObservableCollection<USER> _users_ro;
     /// <summary>
     /// The attribute names the join entity USER_LIFT, its "lift_id" and "user_id" columns and the
     /// opposite field "_lifts". The collection is created empty with the object, so users never
     /// returns null.
     /// </summary>
     [ManyToMany(typeof(USER_LIFT), "lift_id", "user_id", "_lifts", 
      FetchType=FetchType.EAGER)]
    private ObservableCollection<USER> _users = new ObservableCollection<USER>();
    /// <summary>
    /// CheckLazy first; read-only entities get a single cached read-only wrapper over _users,
    /// others get the live collection.
    /// </summary>
    public ICollection<USER> users {
      get {
        // CheckLazy is given the private field's name ("_users"), not the property name.
        CheckLazy("_users"); 
        // For a read-only lift, Add or Remove through ICollection on the
        // ReadOnlyObservableCollection throws NotSupportedException instead of changing _users.
        if (IsReadOnly) { 
          if (_users_ro == null) {
            _users_ro = new ReadOnlyObservableCollection<USER>(_users);
          }
          return _users_ro; 
        }
        return _users;
      }
    }

    /// <summary>
    /// The column name "lift_group" appears only in the attribute. The setter below passes
    /// UpdateColumn the field name "_lift_group" instead.
    /// </summary>
    [ManyToOne("lift_group", 
      FetchType=FetchType.EAGER)]
    private LIFT_GROUP _lift_group;
    /// <summary>
    /// The setter assigns the cached field before the column so the getter and the row stay
    /// consistent; a read-only entity ignores the change.
    /// </summary>
    public LIFT_GROUP lift_group {
      get { CheckLazy("_lift_group"); return _lift_group; }
      set { 
        if (IsReadOnly) { return; }
        _lift_group = value; 
        // This call receives the referenced entity object and the underscored field name, whereas
        // scalar setters pass a plain value and the column name.
        UpdateColumn("_lift_group", value); 
        OnPropertyChanged("lift_group");
      }
    }

    /// <summary>
    /// Enum columns come straight from the row, with no string conversion.
    /// </summary>
    public GenLIFT_TYPE lift_type {
      get { return _row.lift_type; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("lift_type", value);
        OnPropertyChanged("lift_type");
      }
    }

    public GenLIFT_AUTHORIZATION_TYPE lift_auth_type {
      get { return _row.lift_auth_type; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("lift_auth_type", value);
        OnPropertyChanged("lift_auth_type");
      }
    }

    [ManyToOne("plan", 
      FetchType=FetchType.EAGER)]
    private PLAN _plan;
    /// <summary>
    /// Same ordering as lift_group: cached field first, then column, then notice.
    /// </summary>
    public PLAN plan {
      get { CheckLazy("_plan"); return _plan; }
      set { 
        if (IsReadOnly) { return; }
        _plan = value; 
        UpdateColumn("_plan", value); 
        OnPropertyChanged("plan");
      }
    }

    /// <summary>
    /// plan_pos_x and plan_pos_y are stored as separate columns, so setting both raises two change
    /// notices.
    /// </summary>
    public int plan_pos_x {
      get { return _row.plan_pos_x; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("plan_pos_x", value);
        OnPropertyChanged("plan_pos_x");
      }
    }

    public int plan_pos_y {
      get { return _row.plan_pos_y; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("plan_pos_y", value);
        OnPropertyChanged("plan_pos_y");
      }
    }

    [ManyToOne("tel_num", 
      FetchType=FetchType.EAGER)]
    private LIFT_TEL_NUM _tel_num;
    /// <summary>
    /// Same ordering as lift_group: cached field first, then column, then notice.
    /// </summary>
    public LIFT_TEL_NUM tel_num {
      get { CheckLazy("_tel_num"); return _tel_num; }
      set { 
        if (IsReadOnly) { return; }
        _tel_num = value; 
        UpdateColumn("_tel_num", value); 
        OnPropertyChanged("tel_num");
      }
    }

    public string sn_num {
      get { return GetStringColumnValue(_row.sn_num); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("sn_num", value);
        OnPropertyChanged("sn_num");
      }
    }

    /// <summary>
    /// Stored and exposed as an int rather than a bool, so whatever number the row holds is
    /// returned unchanged. The rescue and communicator flags below follow the same pattern.
    /// </summary>
    public int download_cam_image {
      get { return _row.download_cam_image; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("download_cam_image", value);
        OnPropertyChanged("download_cam_image");
      }
    }

    public int rescue_active {
      get { return _row.rescue_active; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("rescue_active", value);
        OnPropertyChanged("rescue_active");
      }
    }

    public int rescue_enabled {
      get { return _row.rescue_enabled; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("rescue_enabled", value);
        OnPropertyChanged("rescue_enabled");
      }
    }

    public int show_plan_communicator {
      get { return _row.show_plan_communicator; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("show_plan_communicator", value);
        OnPropertyChanged("show_plan_communicator");
      }
    }

    public int show_map_communicator {
      get { return _row.show_map_communicator; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("show_map_communicator", value);
        OnPropertyChanged("show_map_communicator");
      }
    }

    /// <summary>
    /// This and the three following ERROR_CALL references each have their own column and cached
    /// field. All four share the lift_group pattern: CheckLazy on read, then field, column and
    /// notice on write.
    /// </summary>
    [ManyToOne("last_rescue_action_error_call", 
      FetchType=FetchType.EAGER)]
    private ERROR_CALL _last_rescue_action_error_call;
    public ERROR_CALL last_rescue_action_error_call {
      get { CheckLazy("_last_rescue_action_error_call"); return _last_rescue_action_error_call; }
      set { 
        if (IsReadOnly) { return; }
        _last_rescue_action_error_call = value; 
        UpdateColumn("_last_rescue_action_error_call", value); 
        OnPropertyChanged("last_rescue_action_error_call");
      }
    }

    [ManyToOne("last_battery_failed_error_call", 
      FetchType=FetchType.EAGER)]
    private ERROR_CALL _last_battery_failed_error_call;
    public ERROR_CALL last_battery_failed_error_call {
      get { CheckLazy("_last_battery_failed_error_call"); return _last_battery_failed_error_call; }
      set { 
        if (IsReadOnly) { return; }
        _last_battery_failed_error_call = value; 
        UpdateColumn("_last_battery_failed_error_call", value); 
        OnPropertyChanged("last_battery_failed_error_call");
      }
    }

    [ManyToOne("last_stucked_button_error_call", 
      FetchType=FetchType.EAGER)]
    private ERROR_CALL _last_stucked_button_error_call;
    public ERROR_CALL last_stucked_button_error_call {
      get { CheckLazy("_last_stucked_button_error_call"); return _last_stucked_button_error_call; }
      set { 
        if (IsReadOnly) { return; }
        _last_stucked_button_error_call = value; 
        UpdateColumn("_last_stucked_button_error_call", value); 
        OnPropertyChanged("last_stucked_button_error_call");
      }
    }

    [ManyToOne("last_audio_error_call", 
      FetchType=FetchType.EAGER)]
    private ERROR_CALL _last_audio_error_call;
    public ERROR_CALL last_audio_error_call {
      get { CheckLazy("_last_audio_error_call"); return _last_audio_error_call; }
      set { 
        if (IsReadOnly) { return; }
        _last_audio_error_call = value; 
        UpdateColumn("_last_audio_error_call", value); 
        OnPropertyChanged("last_audio_error_call");
      }
    }

    /// <summary>
    /// New lift: defaults are applied before events are bound.
    /// </summary>
    internal LIFT(ServerModel model, ModelMapper mapper) 
      : base(model, mapper) {

      // setDefaultValues is empty, so a new lift keeps whatever the base constructor put in its
      // row.
      setDefaultValues();
      bindEvents();
    }

    internal LIFT(ServerModel model, ModelMapper mapper, GenDbLIFT row) 
      : base(model, mapper, row) {

      // A lift built from an existing row skips setDefaultValues, so the loaded values are left as
      // they are.
      bindEvents();

    }

    private void setDefaultValues() {

    }
    /// <summary>
    /// new hides a static RowType inherited from a base type. Code reading RowType through LIFT
    /// gets GenDbLIFT.
    /// </summary>
    public static new System.Type RowType = typeof(GenDbLIFT);

  }

}
