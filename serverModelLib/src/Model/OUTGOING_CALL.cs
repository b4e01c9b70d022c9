/*
 * Wraps one generated OUTGOING_CALL row as an observable entity. It holds the called number, a
 * note, a timestamp, a call state, and duration and internal_call values. It also holds three
 * many-to-one references: one LIFT and two USERs. Scalar setters write through UpdateColumn;
 * reference setters also store the object in a private field so the getter returns it. All setters
 * do nothing on a read-only entity, and each successful set raises PropertyChanged with the
 * property name.
 */
using System;
using pclibCS.Database.Model;
using pclibCS.Generated;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
	public class OUTGOING_CALL : EntityBase<GenDbOUTGOING_CALL, OUTGOING_CALL>
	{
		//called_num
		public string called_num
		{
			get { return GetStringColumnValue(_row.called_num);}
			set { if (IsReadOnly) return; UpdateColumn("called_num", value); OnPropertyChanged("called_num"); }
		}
		//note
		public string note
		{
			get { return GetStringColumnValue(_row.note);}
			set { if (IsReadOnly) return; UpdateColumn("note", value); OnPropertyChanged("note"); }
		}
		//time_stamp
		public DateTime time_stamp
		{
			// The row holds seconds since the Unix epoch in UTC; for example, 7200 reads as 02:00
			// UTC on 1 Jan 1970, converted to local time.
			get { return new DateTime(1970, 1, 1).AddSeconds(_row.time_stamp).ToLocalTime();}
			// The assigned value is normalised to UTC before subtracting the epoch, then truncated
			// to whole seconds by the uint cast.
			set { if (IsReadOnly) return; UpdateColumn("time_stamp", (uint)(value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds); OnPropertyChanged("time_stamp"); }
		}
		//call_state
		public pclibCS.Generated.GeneratedTables.GenALARM_CALL_STATE call_state
		{
			// Uses the same GenALARM_CALL_STATE enum as ALARM_CALL_LAST.call_state.
			get { return _row.call_state;}
			set { if (IsReadOnly) return; UpdateColumn("call_state", value); OnPropertyChanged("call_state"); }
		}
		//user
		[ManyToOne("user", FetchType = FetchType.EAGER)]
		USER _user = null;
		//called_user
		[ManyToOne("called_user", FetchType = FetchType.EAGER)]
		USER _called_user = null;
		//called_lift
		[ManyToOne("called_lift", FetchType = FetchType.EAGER)]
		LIFT _called_lift = null;

		//user
		public USER user
		{
			get { CheckLazy("_user"); return _user; }
			set { if (IsReadOnly) return; _user = value;  UpdateColumn("_user", value); OnPropertyChanged("user"); }
		}
		//called_user
		public USER called_user
		{
			// called_user and user are separate USER references with their own backing fields and
			// columns.
			get { CheckLazy("_called_user"); return _called_user; }
			set { if (IsReadOnly) return; _called_user = value;  UpdateColumn("_called_user", value); OnPropertyChanged("called_user"); }
		}
		//called_lift
		public LIFT called_lift
		{
			get { CheckLazy("_called_lift"); return _called_lift; }
			// _called_lift is assigned before UpdateColumn receives the field name "_called_lift",
			// not the column name "called_lift".
			set { if (IsReadOnly) return; _called_lift = value;  UpdateColumn("_called_lift", value); OnPropertyChanged("called_lift"); }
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

		#region EntityBase Requirements

		public static Type RowType = typeof(GenDbOUTGOING_CALL);
		
		/// <summary>
		/// A new call gets no defaults, because setDefaultValues is empty.
		/// </summary>
		internal OUTGOING_CALL(ServerModel model, ModelMapper mapper) : base(model, mapper)
		{
			setDefaultValues();
			bindEvents();
		}

		/// <summary>
		/// Wraps an existing row without running setDefaultValues.
		/// </summary>
		internal OUTGOING_CALL(ServerModel model, ModelMapper mapper, GenDbOUTGOING_CALL row) : base(model, mapper, row)
		{
			bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		#endregion
		
	}
}
