/*
 * Wraps a GenDbSTATE_TABLE row holding two integers, table_type and row_id. Getters read the row
 * fields directly. Setters do nothing on a read-only entity; otherwise they write the column by
 * name and then raise a change notification.
 */
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;


namespace serverModelLib.Model {
  public class STATE_TABLE : EntityBase<GenDbSTATE_TABLE, STATE_TABLE> {

    public int table_type {
      get { return _row.table_type; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("table_type", value);
        OnPropertyChanged("table_type");
      }
    }

    public int row_id {
      get { return _row.row_id; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("row_id", value);
        OnPropertyChanged("row_id");
      }
    }

    internal STATE_TABLE(ServerModel model, ModelMapper mapper) 
      : base(model, mapper) {

      // Defaults are applied before bindEvents is called; here the default step does no work.
      setDefaultValues();
      bindEvents();
    }

    internal STATE_TABLE(ServerModel model, ModelMapper mapper, GenDbSTATE_TABLE row) 
      : base(model, mapper, row) {

      bindEvents();

    }

    private void setDefaultValues() {

    }
    public static new System.Type RowType = typeof(GenDbSTATE_TABLE);

  }

}
