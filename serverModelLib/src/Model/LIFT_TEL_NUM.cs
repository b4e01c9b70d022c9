/*
 * Wraps one generated LIFT_TEL_NUM row as an observable entity that holds a telephone number
 * together with settings and last times for checking calls and alarm calls. Setters are ignored on
 * read-only entities; otherwise they write through UpdateColumn and raise PropertyChanged. The two
 * DateTime properties store Unix seconds in UTC and return local time. A newly created instance
 * gets a checking-call periodicity and response type from setDefaultValues.
 */
using System;
using pclibCS.Database.Model;
using pclibCS.Generated;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
	public class LIFT_TEL_NUM : EntityBase<GenDbLIFT_TEL_NUM, LIFT_TEL_NUM>
	{
		//tel_num
		public string tel_num
		{
			get { return GetStringColumnValue(_row.tel_num);}
			set { if (IsReadOnly) return; UpdateColumn("tel_num", value); OnPropertyChanged("tel_num"); }
		}
		//checking_call_periodicity
		public int checking_call_periodicity
		{
			get { return _row.checking_call_periodicity;}
			set { if (IsReadOnly) return; UpdateColumn("checking_call_periodicity", value); OnPropertyChanged("checking_call_periodicity"); }
		}
		//lift_checking_call_resp_type
		public string lift_checking_call_resp_type
		{
			// This response type is a plain string column, while lift_alarm_call_resp_type below
			// is a generated enum.
			get { return GetStringColumnValue(_row.lift_checking_call_resp_type);}
			set { if (IsReadOnly) return; UpdateColumn("lift_checking_call_resp_type", value); OnPropertyChanged("lift_checking_call_resp_type"); }
		}
		//last_checking_call
		public DateTime last_checking_call
		{
			// Uses the same epoch conversion as last_alarm_call: a stored 3600 reads back as 01:00
			// UTC on 1 Jan 1970, shown in local time.
			get { return new DateTime(1970, 1, 1).AddSeconds(_row.last_checking_call).ToLocalTime();}
			// Sub-second parts of the assigned value are truncated by the uint cast, so reading
			// the property back gives whole seconds.
			set { if (IsReadOnly) return; UpdateColumn("last_checking_call", (uint)(value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds); OnPropertyChanged("last_checking_call"); }
		}
		//lift_alarm_call_resp_type
		public pclibCS.Generated.GeneratedTables.GenALARM_CALL_EVALUATE_TYPE lift_alarm_call_resp_type
		{
			get { return _row.lift_alarm_call_resp_type;}
			set { if (IsReadOnly) return; UpdateColumn("lift_alarm_call_resp_type", value); OnPropertyChanged("lift_alarm_call_resp_type"); }
		}
		//last_alarm_call
		public DateTime last_alarm_call
		{
			get { return new DateTime(1970, 1, 1).AddSeconds(_row.last_alarm_call).ToLocalTime();}
			set { if (IsReadOnly) return; UpdateColumn("last_alarm_call", (uint)(value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds); OnPropertyChanged("last_alarm_call"); }
		}
		//checking_call_direction
		public pclibCS.Generated.GeneratedTables.GenCHECKING_CALL_TYPE checking_call_direction
		{
			// checking_call_direction is a generated enum column, separate from the string
			// response type above.
			get { return _row.checking_call_direction;}
			set { if (IsReadOnly) return; UpdateColumn("checking_call_direction", value); OnPropertyChanged("checking_call_direction"); }
		}

		#region EntityBase Requirements

		public static Type RowType = typeof(GenDbLIFT_TEL_NUM);
		
		/// <summary>
		/// New instances receive their defaults before bindEvents is called.
		/// </summary>
		internal LIFT_TEL_NUM(ServerModel model, ModelMapper mapper) : base(model, mapper)
		{
			setDefaultValues();
			bindEvents();
		}

		/// <summary>
		/// Existing rows keep their stored periodicity and response type, because setDefaultValues
		/// is not called here.
		/// </summary>
		internal LIFT_TEL_NUM(ServerModel model, ModelMapper mapper, GenDbLIFT_TEL_NUM row) : base(model, mapper, row)
		{
			bindEvents();
		}
		
		/// <summary>
		/// Defaults go through the public setters. Each one therefore calls UpdateColumn and raises
		/// PropertyChanged, and each is silently skipped if the entity is already read-only.
		/// </summary>
		private void setDefaultValues()
		{
			checking_call_periodicity = 72;
			lift_checking_call_resp_type = "DB_15";
		}
		
		#endregion
		
	}
}
