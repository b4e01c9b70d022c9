/*
 * Wraps one generated PLAN row with a name, a file name and a many-to-many set of LIFT_GROUP
 * entities. The groups are linked through LIFT_GROUP_PLAN rows keyed by plan_id and lift_group_id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using pclibCS.Database.Model;
using pclibCS.Generated;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
	public class PLAN : EntityBase<GenDbPLAN, PLAN>
	{
		//name
		public string name
		{
			get { return GetStringColumnValue(_row.name);}
			set { if (IsReadOnly) return; UpdateColumn("name", value); OnPropertyChanged("name"); }
		}
		//file_name
		public string file_name
		{
			get { return GetStringColumnValue(_row.file_name);}
			set { if (IsReadOnly) return; UpdateColumn("file_name", value); OnPropertyChanged("file_name"); }
		}
		//lift_groups
		private ReadOnlyObservableCollection<LIFT_GROUP> _lift_groups_ro;
		[ManyToMany(typeof(LIFT_GROUP_PLAN), "plan_id", "lift_group_id", "_plans", FetchType = FetchType.EAGER)]
		private ObservableCollection<LIFT_GROUP> _lift_groups = new ObservableCollection<LIFT_GROUP>();

		//lift_groups
		public ICollection<LIFT_GROUP> lift_groups
		{
			// After CheckLazy, a read-only entity gets a ReadOnlyObservableCollection that is
			// built once and cached over the same list. It reflects later changes, but Add and
			// Remove through it throw NotSupportedException. A writable entity gets the mutable
			// collection itself. There is no setter, so group membership changes go through the
			// returned collection.
			get { CheckLazy("_lift_groups"); if (IsReadOnly) { if (_lift_groups_ro == null) { _lift_groups_ro = new ReadOnlyObservableCollection<LIFT_GROUP>(_lift_groups); } return _lift_groups_ro; } else return _lift_groups; }
		}

		#region EntityBase Requirements

		public static Type RowType = typeof(GenDbPLAN);
		
		internal PLAN(ServerModel model, ModelMapper mapper) : base(model, mapper)
		{
			setDefaultValues();
			bindEvents();
		}

		/// <summary>
		/// Wraps an existing row; the lift_groups collection starts empty here.
		/// </summary>
		internal PLAN(ServerModel model, ModelMapper mapper, GenDbPLAN row) : base(model, mapper, row)
		{
			bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		#endregion
		
	}
}
