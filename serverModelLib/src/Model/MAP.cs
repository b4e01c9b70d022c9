using System;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
	/// <summary>
	/// One map service row: its name ("default" is the one the programs use), the API key, and
	/// the map and geocoding URLs.
	/// </summary>
	public class MAP : EntityBase<GenDbMAP, MAP>
	{
		//name
		public string name
		{
			get { return GetStringColumnValue(_row.name);}
			set { if (IsReadOnly) return; UpdateColumn("name", value); OnPropertyChanged("name"); }
		}
		//key
		public string key
		{
			get { return GetStringColumnValue(_row.key);}
			set { if (IsReadOnly) return; UpdateColumn("key", value); OnPropertyChanged("key"); }
		}
		//url_map
		public string url_map
		{
			get { return GetStringColumnValue(_row.url_map);}
		}
		//url_addr
		public string url_addr
		{
			get { return GetStringColumnValue(_row.url_addr);}
		}

		#region EntityBase Requirements

		public static Type RowType = typeof(GenDbMAP);

		internal MAP(ServerModel model, ModelMapper mapper, GenDbMAP row) : base(model, mapper, row)
		{
			bindEvents();
		}

		#endregion
	}
}
