/*
 * Wraps one row describing a drive with its free and total sizes, read straight from the generated
 * row; the drive string goes through GetStringColumnValue.
 */
using System;
using NLog;
using pclibCS.Database;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
namespace serverModelLib.Model
{
	public class FS_ROOT : EntityBase<GenDbFS_ROOT, FS_ROOT>
    {
		/// <summary>
		/// Fixed at true, so all three setters return without calling UpdateColumn or raising
		/// PropertyChanged.
		/// </summary>
		public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }
		
		public string drive
		{
			get
			{
				return GetStringColumnValue(_row.drive);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("drive", value);
				OnPropertyChanged("drive");
			}
		}


		/// <summary>
		/// Both size columns are long, so a value above 2147483647, past the int range, is held
		/// without overflow.
		/// </summary>
		public long free_size
		{
			get
			{
				return _row.free_size;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("free_size", value);
				OnPropertyChanged("free_size");
			}
		}


		public long total_size
		{
			get
			{
				return _row.total_size;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("total_size", value);
				OnPropertyChanged("total_size");
			}
		}


		
		internal FS_ROOT(ServerModel model,ModelMapper mapper) : base(model,mapper)
		{
            setDefaultValues();
		    bindEvents();
		}
		
		internal FS_ROOT(ServerModel model, ModelMapper mapper, GenDbFS_ROOT row) : base(model,mapper,row)
		{
		    bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		public static Type RowType = typeof(GenDbFS_ROOT);
    }
}
