/*
 * Wraps one generated LINES_STATE row as an entity whose properties all read straight from that
 * row; the enum columns come back as their generated enum types, and the string columns pass
 * through GetStringColumnValue. IsReadOnly is overridden to true, so each setter stops at its
 * first check and never reaches UpdateColumn or OnPropertyChanged. Construction runs the base
 * constructor and then bindEvents; only the new-entity path calls setDefaultValues in between.
 */
using System;
using NLog;
using pclibCS.Database;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
namespace serverModelLib.Model
{
	/// <summary>
	/// Global line subsystem state, always read-only.
	/// </summary>
	public class LINES_STATE : EntityBase<GenDbLINES_STATE, LINES_STATE>
    {
		/// <summary>
		/// The getter returns a constant and reads no state, so the entity cannot be switched to
		/// writable after construction.
		/// </summary>
		public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }
		
		public int local_port
		{
			get
			{
				return _row.local_port;
			}
			set
			{
			    // This guard is repeated in every setter below: returning here skips both the
			    // column write and the change notification, and the caller gets no error.
			    if (IsReadOnly)
			        return;
				UpdateColumn("local_port", value);
				OnPropertyChanged("local_port");
			}
		}


		public int maximum_lines_count
		{
			get
			{
				return _row.maximum_lines_count;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("maximum_lines_count", value);
				OnPropertyChanged("maximum_lines_count");
			}
		}


		public int maximum_calls
		{
			get
			{
				return _row.maximum_calls;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("maximum_calls", value);
				OnPropertyChanged("maximum_calls");
			}
		}


		public int remove_after_call
		{
			get
			{
				return _row.remove_after_call;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("remove_after_call", value);
				OnPropertyChanged("remove_after_call");
			}
		}


		/// <summary>
		/// Enum state together with a readable text form in state_string.
		/// </summary>
		public GenLINES_STATE state
		{
			get
			{
				return _row.state;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("state", value);
				OnPropertyChanged("state");
			}
		}


		public string state_string
		{
			get
			{
				// The string columns state_string and certificate are returned through
				// GetStringColumnValue, while the int and enum columns are returned as stored.
				return GetStringColumnValue(_row.state_string);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("state_string", value);
				OnPropertyChanged("state_string");
			}
		}


		public int log_pjsip
		{
			get
			{
				return _row.log_pjsip;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("log_pjsip", value);
				OnPropertyChanged("log_pjsip");
			}
		}


		public GenCP_RTP_TYPE rtp_type
		{
			get
			{
				return _row.rtp_type;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("rtp_type", value);
				OnPropertyChanged("rtp_type");
			}
		}


		public GenCP_TRANSPORT_TYPE transport_type
		{
			get
			{
				return _row.transport_type;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("transport_type", value);
				OnPropertyChanged("transport_type");
			}
		}


		public string certificate
		{
			get
			{
				return GetStringColumnValue(_row.certificate);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("certificate", value);
				OnPropertyChanged("certificate");
			}
		}


		public int rtp_port
		{
			get
			{
				return _row.rtp_port;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("rtp_port", value);
				OnPropertyChanged("rtp_port");
			}
		}


		
		/// <summary>
		/// Runs setDefaultValues before bindEvents, so even a working write would raise no
		/// handlers.
		/// </summary>
		internal LINES_STATE(ServerModel model,ModelMapper mapper) : base(model,mapper)
		{
            setDefaultValues();
		    bindEvents();
		}
		
		internal LINES_STATE(ServerModel model, ModelMapper mapper, GenDbLINES_STATE row) : base(model,mapper,row)
		{
		    // The loaded-row path skips setDefaultValues, so the values read from the stored row
		    // are kept unchanged.
		    bindEvents();
		}
		
		/// <summary>
		/// Both assignments go through setters that return early because IsReadOnly is always true,
		/// so a new entity keeps the row's own defaults, not 1 and 0.
		/// </summary>
		private void setDefaultValues()
		{
		    log_pjsip =  1;
		    rtp_port =  0;
		}
		
		/// <summary>
		/// Exposes the generated row type on the class itself, so it can be read without creating
		/// an instance.
		/// </summary>
		public static Type RowType = typeof(GenDbLINES_STATE);
    }
}
