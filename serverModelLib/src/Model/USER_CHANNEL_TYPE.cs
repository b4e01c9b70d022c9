/*
 * Wraps a GenDbUSER_CHANNEL_TYPE row pairing an unsigned user id with a channel type enum. On a
 * read-only entity the setters do nothing. Otherwise they write the named column and then raise a
 * change notification.
 */
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;


namespace serverModelLib.Model {
  public class USER_CHANNEL_TYPE : EntityBase<GenDbUSER_CHANNEL_TYPE, USER_CHANNEL_TYPE> {

    /// <summary>
    /// The unsigned id is read straight from the row without conversion.
    /// </summary>
    public uint user_id {
      get { return _row.user_id; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("user_id", value);
        OnPropertyChanged("user_id");
      }
    }

    /// <summary>
    /// The enum value is read from the row and passed unchanged to UpdateColumn.
    /// </summary>
    public GenCHANNEL_TYPE channel_type_id {
      get { return _row.channel_type_id; }
      set {
        if (IsReadOnly) { return; }
        UpdateColumn("channel_type_id", value);
        OnPropertyChanged("channel_type_id");
      }
    }

    internal USER_CHANNEL_TYPE(ServerModel model, ModelMapper mapper) 
      : base(model, mapper) {

      setDefaultValues();
      bindEvents();
    }

    internal USER_CHANNEL_TYPE(ServerModel model, ModelMapper mapper, GenDbUSER_CHANNEL_TYPE row) 
      : base(model, mapper, row) {

      bindEvents();

    }

    private void setDefaultValues() {

    }
    public static new System.Type RowType = typeof(GenDbUSER_CHANNEL_TYPE);

  }

}
