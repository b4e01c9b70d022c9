/*
 * Wraps one task row: a GenTASK_TYPE, a name, four int parameters and four string parameters.
 * Getters read the generated row, strings through GetStringColumnValue, and setters write back by
 * column name through UpdateColumn, then raise PropertyChanged. IsReadOnly is not overridden, so
 * writes depend on the base.
 */
using System;
using NLog;
using pclibCS.Database;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
namespace serverModelLib.Model
{
	public class TASK : EntityBase<GenDbTASK, TASK>
    {
		
		/// <summary>
		/// type is the only enum column; the class attaches no per-type meaning to the generic
		/// parameters below, each is stored and returned as given.
		/// </summary>
		public GenTASK_TYPE type
		{
			get
			{
				return _row.type;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("type", value);
				OnPropertyChanged("type");
			}
		}


		public string name
		{
			get
			{
				return GetStringColumnValue(_row.name);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("name", value);
				OnPropertyChanged("name");
			}
		}


		/// <summary>
		/// The four int parameters share one pattern: return the row value, or on set check
		/// IsReadOnly, update the column named after the property, then notify.
		/// </summary>
		public int par1
		{
			get
			{
				return _row.par1;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("par1", value);
				OnPropertyChanged("par1");
			}
		}


		public int par2
		{
			get
			{
				return _row.par2;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("par2", value);
				OnPropertyChanged("par2");
			}
		}


		public int par3
		{
			get
			{
				return _row.par3;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("par3", value);
				OnPropertyChanged("par3");
			}
		}


		public int par4
		{
			get
			{
				return _row.par4;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("par4", value);
				OnPropertyChanged("par4");
			}
		}


		/// <summary>
		/// String parameters are read through GetStringColumnValue rather than the raw row field,
		/// unlike the ints above.
		/// </summary>
		public string strpar1
		{
			get
			{
				return GetStringColumnValue(_row.strpar1);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("strpar1", value);
				OnPropertyChanged("strpar1");
			}
		}


		public string strpar2
		{
			get
			{
				return GetStringColumnValue(_row.strpar2);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("strpar2", value);
				OnPropertyChanged("strpar2");
			}
		}


		public string strpar3
		{
			get
			{
				return GetStringColumnValue(_row.strpar3);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("strpar3", value);
				OnPropertyChanged("strpar3");
			}
		}


		public string strpar4
		{
			get
			{
				return GetStringColumnValue(_row.strpar4);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("strpar4", value);
				OnPropertyChanged("strpar4");
			}
		}


		
		/// <summary>
		/// A new task runs the empty setDefaultValues before bindEvents; the row constructor only
		/// binds.
		/// </summary>
		internal TASK(ServerModel model,ModelMapper mapper) : base(model,mapper)
		{
            setDefaultValues();
		    bindEvents();
		}
		
		internal TASK(ServerModel model, ModelMapper mapper, GenDbTASK row) : base(model,mapper,row)
		{
		    bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		public static Type RowType = typeof(GenDbTASK);
    }
}
