/*
 * Wraps a GenDbPARAM row as a name/value pair. Getters read the row's string columns through
 * GetStringColumnValue. Setters, unless the entity is read-only, write the column by name and then
 * raise a change notification.
 */
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;


namespace serverModelLib.Model {
  public class PARAM : EntityBase<GenDbPARAM, PARAM> {

    public string name {
      get { return GetStringColumnValue(_row.name); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("name", value);
        OnPropertyChanged("name");
      }
    }

    /// <summary>
    /// Inside this setter, value means the assigned string, not the property itself.
    /// </summary>
    public string value {
      get { return GetStringColumnValue(_row.value); }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("value", value);
        OnPropertyChanged("value");
      }
    }

    internal PARAM(ServerModel model, ModelMapper mapper) 
      : base(model, mapper) {

      setDefaultValues();
      bindEvents();
    }

    internal PARAM(ServerModel model, ModelMapper mapper, GenDbPARAM row) 
      : base(model, mapper, row) {

      // A row-backed entity keeps the row's loaded data, so no defaults are applied here.
      bindEvents();

    }

    private void setDefaultValues() {

    }
    public static new System.Type RowType = typeof(GenDbPARAM);

  }

}
