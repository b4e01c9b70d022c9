/*
 * Wraps one notification row holding a table_type and a row_id, both ints read straight from the
 * generated row.
 */
using System;
using NLog;
using pclibCS.Database;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
namespace serverModelLib.Model
{
	public class NOTIFICATION : EntityBase<GenDbNOTIFICATION, NOTIFICATION>
    {
		/// <summary>
		/// Returns true, so neither setter changes the row or raises a change event.
		/// </summary>
		public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }
		
		public int table_type
		{
			get
			{
				return _row.table_type;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("table_type", value);
				OnPropertyChanged("table_type");
			}
		}


		/// <summary>
		/// row_id is a plain int, not a ManyToOne reference, so no related entity is fetched from
		/// it.
		/// </summary>
		public int row_id
		{
			get
			{
				return _row.row_id;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("row_id", value);
				OnPropertyChanged("row_id");
			}
		}


		
		internal NOTIFICATION(ServerModel model,ModelMapper mapper) : base(model,mapper)
		{
            setDefaultValues();
		    bindEvents();
		}
		
		internal NOTIFICATION(ServerModel model, ModelMapper mapper, GenDbNOTIFICATION row) : base(model,mapper,row)
		{
		    bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		public static Type RowType = typeof(GenDbNOTIFICATION);
    }
}
