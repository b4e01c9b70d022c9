/*
 * Wraps a GenDbCOMPANY row as an entity with one editable name column. Each accepted change is
 * written with UpdateColumn and then raises a change notification for the property.
 */
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;


namespace serverModelLib.Model {
  public class COMPANY : EntityBase<GenDbCOMPANY, COMPANY> {

    public string name {
      get { return GetStringColumnValue(_row.name); }
      set {
        // On a read-only entity the assignment is dropped silently, with no error to the caller.
        if (IsReadOnly) { return; }
        UpdateColumn("name", value);
        OnPropertyChanged("name");
      }
    }

    /// <summary>
    /// Only this constructor, which has no row, applies defaults before bindEvents.
    /// </summary>
    internal COMPANY(ServerModel model, ModelMapper mapper) 
      : base(model, mapper) {

      setDefaultValues();
      bindEvents();
    }

    internal COMPANY(ServerModel model, ModelMapper mapper, GenDbCOMPANY row) 
      : base(model, mapper, row) {

      bindEvents();

    }

    private void setDefaultValues() {

    }
    public static new System.Type RowType = typeof(GenDbCOMPANY);

  }

}
