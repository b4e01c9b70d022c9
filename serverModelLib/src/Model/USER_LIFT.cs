/*
 * Wraps one generated USER_LIFT row whose two uint columns, user_id and lift_id, hold raw ids
 * rather than entity references. No CheckLazy or ManyToOne handling applies to them.
 */
using System;
using pclibCS.Database.Model;
using pclibCS.Generated;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
	public class USER_LIFT : EntityBase<GenDbUSER_LIFT, USER_LIFT>
	{
		//user_id
		public uint user_id
		{
			get { return _row.user_id;}
			set { if (IsReadOnly) return; UpdateColumn("user_id", value); OnPropertyChanged("user_id"); }
		}
		//lift_id
		public uint lift_id
		{
			// lift_id is written as given; nothing here checks that a matching LIFT exists.
			get { return _row.lift_id;}
			set { if (IsReadOnly) return; UpdateColumn("lift_id", value); OnPropertyChanged("lift_id"); }
		}

		#region EntityBase Requirements

		public static Type RowType = typeof(GenDbUSER_LIFT);
		
		internal USER_LIFT(ServerModel model, ModelMapper mapper) : base(model, mapper)
		{
			setDefaultValues();
			bindEvents();
		}

		/// <summary>
		/// Wraps an existing link row without applying defaults.
		/// </summary>
		internal USER_LIFT(ServerModel model, ModelMapper mapper, GenDbUSER_LIFT row) : base(model, mapper, row)
		{
			bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		#endregion
		
	}
}
