/*
 * Wraps one generated ALARM_CALL_LAST row as an observable model entity. Scalar properties read
 * straight from the wrapped row and write through UpdateColumn. Five many-to-one references, to
 * LIFT, LIFT_TEL_NUM, SHAFT and USER twice, are kept in private fields tagged with ManyToOne
 * attributes. Every setter returns silently when the entity is read-only; otherwise it updates the
 * column and raises PropertyChanged with the public property name. Timestamps are kept in the row
 * as whole seconds since the Unix epoch in UTC and returned as local DateTime values.
 */
using System;
using pclibCS.Database.Model;
using pclibCS.Generated;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
	public class ALARM_CALL_LAST : EntityBase<GenDbALARM_CALL_LAST, ALARM_CALL_LAST>
	{
		
		//time_stamp
		public DateTime time_stamp
		{
			// The epoch built here has Kind Unspecified, which ToLocalTime treats as UTC. For
			// example, a stored 90 becomes 00:01:30 UTC on 1 Jan 1970 and is then shifted to the
			// local time zone.
			get { return new DateTime(1970, 1, 1).AddSeconds(_row.time_stamp).ToLocalTime();}
			// The value is first converted to UTC, and a value with Kind Unspecified counts as
			// local for that step. The seconds since the UTC epoch are then cast to uint, which
			// drops any fraction, so 12:00:00.900 UTC is stored the same as 12:00:00.
			set { if (IsReadOnly) return; UpdateColumn("time_stamp", (uint)(value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds); OnPropertyChanged("time_stamp"); }
		}
		//tel_num
		public string tel_num
		{
			get { return GetStringColumnValue(_row.tel_num);}
			set { if (IsReadOnly) return; UpdateColumn("tel_num", value); OnPropertyChanged("tel_num"); }
		}
		//sn_number
		public string sn_number
		{
			get { return GetStringColumnValue(_row.sn_number);}
			set { if (IsReadOnly) return; UpdateColumn("sn_number", value); OnPropertyChanged("sn_number"); }
		}
		//shaft_number
		public int shaft_number
		{
			get { return _row.shaft_number;}
			set { if (IsReadOnly) return; UpdateColumn("shaft_number", value); OnPropertyChanged("shaft_number"); }
		}
		//audio_unit_position
		public pclibCS.Generated.GeneratedTables.GenAUDIO_UNIT_POSITION audio_unit_position
		{
			get { return _row.audio_unit_position;}
			set { if (IsReadOnly) return; UpdateColumn("audio_unit_position", value); OnPropertyChanged("audio_unit_position"); }
		}
		//note
		public string note
		{
			get { return GetStringColumnValue(_row.note);}
			set { if (IsReadOnly) return; UpdateColumn("note", value); OnPropertyChanged("note"); }
		}
		//call_state
		public pclibCS.Generated.GeneratedTables.GenALARM_CALL_STATE call_state
		{
			get { return _row.call_state;}
			set { if (IsReadOnly) return; UpdateColumn("call_state", value); OnPropertyChanged("call_state"); }
		}
		//lift
		[ManyToOne("lift", FetchType = FetchType.EAGER)]
		LIFT _lift = null;
		//lift_tel_num
		[ManyToOne("lift_tel_num", FetchType = FetchType.EAGER)]
		LIFT_TEL_NUM _lift_tel_num = null;
		//user
		[ManyToOne("user", FetchType = FetchType.EAGER)]
		USER _user = null;

		//lift
		public LIFT lift
		{
			// CheckLazy is given the backing field's name, not the property name, before the field
			// is returned.
			get { CheckLazy("_lift"); return _lift; }
			// The backing field is assigned before UpdateColumn, so the getter returns the new
			// object. Reference setters pass the underscored field name to UpdateColumn, while
			// scalar setters pass the column name.
			set { if (IsReadOnly) return; _lift = value;  UpdateColumn("_lift", value); OnPropertyChanged("lift"); }
		}
		//lift_tel_num
		public LIFT_TEL_NUM lift_tel_num
		{
			get { CheckLazy("_lift_tel_num"); return _lift_tel_num; }
			set { if (IsReadOnly) return; _lift_tel_num = value;  UpdateColumn("_lift_tel_num", value); OnPropertyChanged("lift_tel_num"); }
		}
		//user
		public USER user
		{
			get { CheckLazy("_user"); return _user; }
			set { if (IsReadOnly) return; _user = value;  UpdateColumn("_user", value); OnPropertyChanged("user"); }
		}
		//calling_user
		[ManyToOne("calling_user", FetchType = FetchType.EAGER)]
		USER _calling_user = null;
		//shaft
		[ManyToOne("shaft", FetchType = FetchType.EAGER)]
		SHAFT _shaft = null;

		//calling_user
		public USER calling_user
		{
			// calling_user and user are separate USER references, each with its own field and
			// column, so setting one leaves the other unchanged.
			get { CheckLazy("_calling_user"); return _calling_user; }
			set { if (IsReadOnly) return; _calling_user = value;  UpdateColumn("_calling_user", value); OnPropertyChanged("calling_user"); }
		}
		//shaft
		public SHAFT shaft
		{
			// shaft holds a SHAFT entity, while shaft_number above is an independent int column;
			// nothing here keeps the two in step.
			get { CheckLazy("_shaft"); return _shaft; }
			set { if (IsReadOnly) return; _shaft = value;  UpdateColumn("_shaft", value); OnPropertyChanged("shaft"); }
		}

		//duration
		public int duration
		{
			get { return _row.duration;}
			set { if (IsReadOnly) return; UpdateColumn("duration", value); OnPropertyChanged("duration"); }
		}
		//internal_call
		public int internal_call
		{
			get { return _row.internal_call;}
			set { if (IsReadOnly) return; UpdateColumn("internal_call", value); OnPropertyChanged("internal_call"); }
		}
		//completed_elsewhere
		public int completed_elsewhere
		{
			get { return _row.completed_elsewhere;}
			set { if (IsReadOnly) return; UpdateColumn("completed_elsewhere", value); OnPropertyChanged("completed_elsewhere"); }
		}

		#region EntityBase Requirements

		/// <summary>
		/// Names the generated row class this entity wraps, which is the same type as the first
		/// generic argument of EntityBase.
		/// </summary>
		public static Type RowType = typeof(GenDbALARM_CALL_LAST);
		
		/// <summary>
		/// Used for a new entity: setDefaultValues runs before bindEvents, and it is empty for this
		/// class.
		/// </summary>
		internal ALARM_CALL_LAST(ServerModel model, ModelMapper mapper) : base(model, mapper)
		{
			setDefaultValues();
			bindEvents();
		}

		/// <summary>
		/// Used to wrap an existing row, so setDefaultValues is skipped and the stored values are
		/// left as they are.
		/// </summary>
		internal ALARM_CALL_LAST(ServerModel model, ModelMapper mapper, GenDbALARM_CALL_LAST row) : base(model, mapper, row)
		{
			bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		#endregion
		
	}
}
