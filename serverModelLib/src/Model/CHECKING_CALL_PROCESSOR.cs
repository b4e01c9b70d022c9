/*
 * Wraps one generated row with a string name and an int p_struct_pointer. Each getter reads its
 * value from the row and exposes it for binding.
 */
using System;
using NLog;
using pclibCS.Database;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
namespace serverModelLib.Model
{
	public class CHECKING_CALL_PROCESSOR : EntityBase<GenDbCHECKING_CALL_PROCESSOR, CHECKING_CALL_PROCESSOR>
    {
		/// <summary>
		/// Always true here, so both setters below return before touching the row or raising a
		/// change event.
		/// </summary>
		public override bool IsReadOnly
        {
            get
            {
                return true;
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


		public int p_struct_pointer
		{
			get
			{
				return _row.p_struct_pointer;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("p_struct_pointer", value);
				OnPropertyChanged("p_struct_pointer");
			}
		}


		
		/// <summary>
		/// Builds a new entity; setDefaultValues is empty, so no column is preset before bindEvents
		/// runs. The other constructor wraps an existing row and skips defaults.
		/// </summary>
		internal CHECKING_CALL_PROCESSOR(ServerModel model,ModelMapper mapper) : base(model,mapper)
		{
            setDefaultValues();
		    bindEvents();
		}
		
		internal CHECKING_CALL_PROCESSOR(ServerModel model, ModelMapper mapper, GenDbCHECKING_CALL_PROCESSOR row) : base(model,mapper,row)
		{
		    bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		public static Type RowType = typeof(GenDbCHECKING_CALL_PROCESSOR);
    }
}
