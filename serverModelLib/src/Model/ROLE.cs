/*
 * Wraps one generated ROLE row as an entity with one property per column: name is a string and
 * every other column is an int. Getters read the row, and setters write through UpdateColumn and
 * then raise OnPropertyChanged. A new role runs setDefaultValues before bindEvents, and that sets
 * is_dispatcher through its own setter. A role built from a loaded row only binds events. RowType
 * gives the generated row type that backs this entity.
 */
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;


namespace serverModelLib.Model {
  /// <summary>
  /// Role entity. The permission columns are plain ints, and every setter returns without writing
  /// or notifying while the entity is read-only, so an assignment can be dropped silently.
  /// </summary>
  public class ROLE : EntityBase<GenDbROLE, ROLE> {

    /// <summary>
    /// The only string column: its getter goes through GetStringColumnValue, while every int getter
    /// returns the row field as is. Both string literals in the setter repeat the member name, so
    /// renaming the property or the column means editing them by hand, because the compiler does
    /// not check these strings.
    /// </summary>
    public string name {
      get { return GetStringColumnValue(_row.name); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("name", value);
        OnPropertyChanged("name");
      }
    }

    /// <summary>
    /// An int like the permission columns below. Nothing in this class limits its range or keeps it
    /// unique across roles.
    /// </summary>
    public int default_role {
      get { return _row.default_role; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("default_role", value);
        OnPropertyChanged("default_role");
      }
    }

    public int user_management {
      get { return _row.user_management; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("user_management", value);
        OnPropertyChanged("user_management");
      }
    }

    /// <summary>
    /// Separate from user_management above, so granting one does not imply the other at this level.
    /// </summary>
    public int role_management {
      get { return _row.role_management; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("role_management", value);
        OnPropertyChanged("role_management");
      }
    }

    public int lift_management {
      get { return _row.lift_management; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("lift_management", value);
        OnPropertyChanged("lift_management");
      }
    }

    /// <summary>
    /// The create and delete columns are kept apart from lift_management. Each setter writes only
    /// its own column, so setting lift_management leaves these two untouched.
    /// </summary>
    public int lift_management_create_lift {
      get { return _row.lift_management_create_lift; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("lift_management_create_lift", value);
        OnPropertyChanged("lift_management_create_lift");
      }
    }

    public int lift_management_delete_lift {
      get { return _row.lift_management_delete_lift; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("lift_management_delete_lift", value);
        OnPropertyChanged("lift_management_delete_lift");
      }
    }

    public int group_management {
      get { return _row.group_management; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("group_management", value);
        OnPropertyChanged("group_management");
      }
    }

    /// <summary>
    /// The three log columns are independent, and each may hold a different value for the same
    /// role.
    /// </summary>
    public int logs_alarm_calls {
      get { return _row.logs_alarm_calls; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("logs_alarm_calls", value);
        OnPropertyChanged("logs_alarm_calls");
      }
    }

    public int logs_checking_calls {
      get { return _row.logs_checking_calls; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("logs_checking_calls", value);
        OnPropertyChanged("logs_checking_calls");
      }
    }

    public int logs_outgoing_calls {
      get { return _row.logs_outgoing_calls; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("logs_outgoing_calls", value);
        OnPropertyChanged("logs_outgoing_calls");
      }
    }

    public int plans {
      get { return _row.plans; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("plans", value);
        OnPropertyChanged("plans");
      }
    }

    public int storages {
      get { return _row.storages; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("storages", value);
        OnPropertyChanged("storages");
      }
    }

    /// <summary>
    /// The planned and unplanned action columns form two pairs, one for all lift groups and one for
    /// a single lift group. Each of the four is written on its own, with no rule linking the
    /// members of a pair.
    /// </summary>
    public int planned_actions_within_all_lift_groups {
      get { return _row.planned_actions_within_all_lift_groups; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("planned_actions_within_all_lift_groups", value);
        OnPropertyChanged("planned_actions_within_all_lift_groups");
      }
    }

    public int planned_actions_within_single_lift_group {
      get { return _row.planned_actions_within_single_lift_group; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("planned_actions_within_single_lift_group", value);
        OnPropertyChanged("planned_actions_within_single_lift_group");
      }
    }

    public int unplanned_actions_within_all_lift_groups {
      get { return _row.unplanned_actions_within_all_lift_groups; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("unplanned_actions_within_all_lift_groups", value);
        OnPropertyChanged("unplanned_actions_within_all_lift_groups");
      }
    }

    public int unplanned_actions_within_single_lift_group {
      get { return _row.unplanned_actions_within_single_lift_group; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("unplanned_actions_within_single_lift_group", value);
        OnPropertyChanged("unplanned_actions_within_single_lift_group");
      }
    }

    /// <summary>
    /// Read and written like the other int columns, with no validation in the setter.
    /// </summary>
    public int statistics {
      get { return _row.statistics; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("statistics", value);
        OnPropertyChanged("statistics");
      }
    }

    public int checking_calls_settings {
      get { return _row.checking_calls_settings; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("checking_calls_settings", value);
        OnPropertyChanged("checking_calls_settings");
      }
    }

    /// <summary>
    /// The export and import columns are separate per kind of data, so export_lifts and
    /// import_lifts can differ for one role.
    /// </summary>
    public int export_lifts {
      get { return _row.export_lifts; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("export_lifts", value);
        OnPropertyChanged("export_lifts");
      }
    }

    public int export_users {
      get { return _row.export_users; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("export_users", value);
        OnPropertyChanged("export_users");
      }
    }

    public int export_calls {
      get { return _row.export_calls; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("export_calls", value);
        OnPropertyChanged("export_calls");
      }
    }

    public int import_lifts {
      get { return _row.import_lifts; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("import_lifts", value);
        OnPropertyChanged("import_lifts");
      }
    }

    public int import_users {
      get { return _row.import_users; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("import_users", value);
        OnPropertyChanged("import_users");
      }
    }

    public int surveillance_global_map {
      get { return _row.surveillance_global_map; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("surveillance_global_map", value);
        OnPropertyChanged("surveillance_global_map");
      }
    }

    public int surveillance_io_modules {
      get { return _row.surveillance_io_modules; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("surveillance_io_modules", value);
        OnPropertyChanged("surveillance_io_modules");
      }
    }

    /// <summary>
    /// Gets no default, unlike is_dispatcher below.
    /// </summary>
    public int is_technician {
      get { return _row.is_technician; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("is_technician", value);
        OnPropertyChanged("is_technician");
      }
    }

    /// <summary>
    /// Assigning this after construction replaces the 1 written by setDefaultValues and raises a
    /// second change notice for the same property.
    /// </summary>
    public int is_dispatcher {
      get { return _row.is_dispatcher; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("is_dispatcher", value);
        OnPropertyChanged("is_dispatcher");
      }
    }

    /// <summary>
    /// No check here ties license to any of the other columns.
    /// </summary>
    public int license {
      get { return _row.license; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("license", value);
        OnPropertyChanged("license");
      }
    }

    /// <summary>
    /// New role: setDefaultValues runs before bindEvents, so the default assignment happens before
    /// events are bound.
    /// </summary>
    internal ROLE(ServerModel model, ModelMapper mapper) 
      : base(model, mapper) {

      // Swapping these two lines would make the default is_dispatcher assignment run with events
      // already bound, so anything bindEvents attaches would observe it.
      setDefaultValues();
      bindEvents();
    }

    /// <summary>
    /// Role loaded from a row: no defaults, so a stored is_dispatcher value is kept even when it is
    /// 0.
    /// </summary>
    internal ROLE(ServerModel model, ModelMapper mapper, GenDbROLE row) 
      : base(model, mapper, row) {

      // Calling setDefaultValues here would overwrite the loaded is_dispatcher with 1 and send
      // that value through UpdateColumn.
      bindEvents();

    }

    /// <summary>
    /// Only new roles get here. Any other permission column keeps whatever value the new row starts
    /// with.
    /// </summary>
    private void setDefaultValues() {
        // Goes through the public setter, so it writes the column and raises a change notice,
        // unless the entity is read-only by then.
        is_dispatcher = 1;
    }
    /// <summary>
    /// Declared with new, so RowType reached through ROLE yields typeof(GenDbROLE) rather than an
    /// inherited member of that name. It is a public static field, so it can be reassigned.
    /// </summary>
    public static new System.Type RowType = typeof(GenDbROLE);

  }

}
