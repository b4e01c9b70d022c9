/*
 * Wraps one generated FS_STORAGE row as an observable entity with a name, a storage type enum,
 * root and path strings, and a 64-bit maximum_size. Each property reads from the row and writes
 * through UpdateColumn unless the entity is read-only.
 */
using System;
using pclibCS.Database.Model;
using pclibCS.Generated;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
	public class FS_STORAGE : EntityBase<GenDbFS_STORAGE, FS_STORAGE>
	{
		//name
		public string name
		{
			get { return GetStringColumnValue(_row.name);}
			set { if (IsReadOnly) return; UpdateColumn("name", value); OnPropertyChanged("name"); }
		}
		//type
		public pclibCS.Generated.GeneratedTables.GenFS_STORAGE_TYPE type
		{
			get { return _row.type;}
			set { if (IsReadOnly) return; UpdateColumn("type", value); OnPropertyChanged("type"); }
		}
		//root
		public string root
		{
			get { return GetStringColumnValue(_row.root);}
			set { if (IsReadOnly) return; UpdateColumn("root", value); OnPropertyChanged("root"); }
		}
		//path
		public string path
		{
			get { return GetStringColumnValue(_row.path);}
			set { if (IsReadOnly) return; UpdateColumn("path", value); OnPropertyChanged("path"); }
		}
		//maximum_size
		public long maximum_size
		{
			// Held as long, so sizes beyond the int range are carried without narrowing.
			get { return _row.maximum_size;}
			set { if (IsReadOnly) return; UpdateColumn("maximum_size", value); OnPropertyChanged("maximum_size"); }
		}

		#region EntityBase Requirements

		public static Type RowType = typeof(GenDbFS_STORAGE);
		
		/// <summary>
		/// A new storage entry gets no defaults, because setDefaultValues is empty; bindEvents
		/// still runs.
		/// </summary>
		internal FS_STORAGE(ServerModel model, ModelMapper mapper) : base(model, mapper)
		{
			setDefaultValues();
			bindEvents();
		}

		/// <summary>
		/// Wraps an existing row and skips setDefaultValues.
		/// </summary>
		internal FS_STORAGE(ServerModel model, ModelMapper mapper, GenDbFS_STORAGE row) : base(model, mapper, row)
		{
			bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		#endregion
		
	}
}
