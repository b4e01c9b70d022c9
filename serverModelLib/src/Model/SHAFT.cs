/*
 * Wraps one shaft row: a number, text fields for description, address, geocode and local plan, a
 * position on a plan, and eager references to a PLAN and a LIFT. IsReadOnly is not overridden, so
 * setters write through UpdateColumn whenever the base allows it. Each setter raises
 * PropertyChanged with the property name after updating.
 */
using System;
using NLog;
using pclibCS.Database;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
namespace serverModelLib.Model
{
	public class SHAFT : EntityBase<GenDbSHAFT, SHAFT>
    {
		
		public int number
		{
			get
			{
				return _row.number;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("number", value);
				OnPropertyChanged("number");
			}
		}


		public string description
		{
			get
			{
				return GetStringColumnValue(_row.description);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("description", value);
				OnPropertyChanged("description");
			}
		}


		public string address
		{
			get
			{
				return GetStringColumnValue(_row.address);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("address", value);
				OnPropertyChanged("address");
			}
		}


		public string geocode
		{
			get
			{
				return GetStringColumnValue(_row.geocode);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("geocode", value);
				OnPropertyChanged("geocode");
			}
		}


		public string local_plan
		{
			get
			{
				return GetStringColumnValue(_row.local_plan);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("local_plan", value);
				OnPropertyChanged("local_plan");
			}
		}


		/// <summary>
		/// The attribute column name equals the property name, while CheckLazy and UpdateColumn
		/// receive the backing field name _plan.
		/// </summary>
		[ManyToOne("plan", FetchType = FetchType.EAGER)]
		private PLAN _plan;
		public PLAN plan
		{
			get
			{
			    CheckLazy("_plan");
			    return _plan;
			}
			set
			{
			    if (IsReadOnly)
			        return;
			    // The field is set before UpdateColumn, so the getter returns the new PLAN right
			    // after this setter runs.
			    _plan = value;
				UpdateColumn("_plan", value);
				OnPropertyChanged("plan");
			}
		}


		/// <summary>
		/// plan_pos_x and plan_pos_y are ints kept as separate columns; the class does not tie them
		/// to the plan reference above.
		/// </summary>
		public int plan_pos_x
		{
			get
			{
				return _row.plan_pos_x;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("plan_pos_x", value);
				OnPropertyChanged("plan_pos_x");
			}
		}


		public int plan_pos_y
		{
			get
			{
				return _row.plan_pos_y;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("plan_pos_y", value);
				OnPropertyChanged("plan_pos_y");
			}
		}


		[ManyToOne("lift", FetchType = FetchType.EAGER)]
		private LIFT _lift;
		public LIFT lift
		{
			get
			{
			    CheckLazy("_lift");
			    return _lift;
			}
			set
			{
			    if (IsReadOnly)
			        return;
			    _lift = value;
				UpdateColumn("_lift", value);
				OnPropertyChanged("lift");
			}
		}


		
		/// <summary>
		/// setDefaultValues is empty, so a new shaft gets no preset values before events are bound.
		/// </summary>
		internal SHAFT(ServerModel model,ModelMapper mapper) : base(model,mapper)
		{
            setDefaultValues();
		    bindEvents();
		}
		
		internal SHAFT(ServerModel model, ModelMapper mapper, GenDbSHAFT row) : base(model,mapper,row)
		{
		    bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		public static Type RowType = typeof(GenDbSHAFT);
    }
}
