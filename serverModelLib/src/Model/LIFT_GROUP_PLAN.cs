/*
 * Wraps one row linking a lift group to a plan by two plain uint ids; unlike classes with
 * ManyToOne fields, no related entity is loaded here.
 */
using System;
using NLog;
using pclibCS.Database;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
namespace serverModelLib.Model
{
	public class LIFT_GROUP_PLAN : EntityBase<GenDbLIFT_GROUP_PLAN, LIFT_GROUP_PLAN>
    {
		
		/// <summary>
		/// IsReadOnly is not overridden in this class, so whether this setter writes depends on the
		/// base implementation.
		/// </summary>
		public uint lift_group_id
		{
			get
			{
				return _row.lift_group_id;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("lift_group_id", value);
				OnPropertyChanged("lift_group_id");
			}
		}


		public uint plan_id
		{
			get
			{
				return _row.plan_id;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("plan_id", value);
				OnPropertyChanged("plan_id");
			}
		}


		
		/// <summary>
		/// setDefaultValues is empty, so this constructor presets no columns before binding events.
		/// </summary>
		internal LIFT_GROUP_PLAN(ServerModel model,ModelMapper mapper) : base(model,mapper)
		{
            setDefaultValues();
		    bindEvents();
		}
		
		internal LIFT_GROUP_PLAN(ServerModel model, ModelMapper mapper, GenDbLIFT_GROUP_PLAN row) : base(model,mapper,row)
		{
		    bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		public static Type RowType = typeof(GenDbLIFT_GROUP_PLAN);
    }
}
