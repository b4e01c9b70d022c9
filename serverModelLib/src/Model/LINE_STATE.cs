/*
 * Wraps one line state row: an eager reference to its LINE_CFG plus registration details,
 * credentials, server addresses and call counters. Strings pass through GetStringColumnValue,
 * while ints and the registration enum are returned straight from the generated row. Every setter
 * checks IsReadOnly first, and this class fixes it at true, so the object is a read view of the
 * row.
 */
using System;
using NLog;
using pclibCS.Database;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
namespace serverModelLib.Model
{
	public class LINE_STATE : EntityBase<GenDbLINE_STATE, LINE_STATE>
    {
		/// <summary>
		/// Because this returns true, none of the setters in the class reach UpdateColumn or
		/// OnPropertyChanged.
		/// </summary>
		public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }
		
		/// <summary>
		/// Eager fetch is set in the attribute; the getter still calls CheckLazy with the backing
		/// field name before returning the field.
		/// </summary>
		[ManyToOne("line_cfg_id", FetchType = FetchType.EAGER)]
		private LINE_CFG _line_cfg_id;
		public LINE_CFG line_cfg_id
		{
			get
			{
			    CheckLazy("_line_cfg_id");
			    return _line_cfg_id;
			}
			set
			{
			    if (IsReadOnly)
			        return;
			    // The field is assigned before UpdateColumn, unlike the scalar setters, which keep
			    // no field of their own and take their value from the row.
			    _line_cfg_id = value;
				UpdateColumn("_line_cfg_id", value);
				OnPropertyChanged("line_cfg_id");
			}
		}


		/// <summary>
		/// remove_after_call and reconfigure_after_call are plain ints; the class places no range
		/// on them.
		/// </summary>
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


		public int reconfigure_after_call
		{
			get
			{
				return _row.reconfigure_after_call;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("reconfigure_after_call", value);
				OnPropertyChanged("reconfigure_after_call");
			}
		}


		public int active_calls
		{
			get
			{
				return _row.active_calls;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("active_calls", value);
				OnPropertyChanged("active_calls");
			}
		}


		public int line_id
		{
			get
			{
				return _row.line_id;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("line_id", value);
				OnPropertyChanged("line_id");
			}
		}


		public string domain
		{
			get
			{
				return GetStringColumnValue(_row.domain);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("domain", value);
				OnPropertyChanged("domain");
			}
		}


		public string username
		{
			get
			{
				return GetStringColumnValue(_row.username);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("username", value);
				OnPropertyChanged("username");
			}
		}


		/// <summary>
		/// The password is read like any other string column, through GetStringColumnValue.
		/// </summary>
		public string password
		{
			get
			{
				return GetStringColumnValue(_row.password);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("password", value);
				OnPropertyChanged("password");
			}
		}


		public int reg_state_code
		{
			get
			{
				return _row.reg_state_code;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("reg_state_code", value);
				OnPropertyChanged("reg_state_code");
			}
		}


		public string reg_state_string
		{
			get
			{
				return GetStringColumnValue(_row.reg_state_string);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("reg_state_string", value);
				OnPropertyChanged("reg_state_string");
			}
		}


		/// <summary>
		/// The only enum-typed column in this class; its values come from
		/// GenLINE_REGISTRATION_STATE and are returned without conversion.
		/// </summary>
		public GenLINE_REGISTRATION_STATE registered
		{
			get
			{
				return _row.registered;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("registered", value);
				OnPropertyChanged("registered");
			}
		}


		public int active
		{
			get
			{
				return _row.active;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("active", value);
				OnPropertyChanged("active");
			}
		}


		public string server
		{
			get
			{
				return GetStringColumnValue(_row.server);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("server", value);
				OnPropertyChanged("server");
			}
		}


		public string registrar
		{
			get
			{
				return GetStringColumnValue(_row.registrar);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("registrar", value);
				OnPropertyChanged("registrar");
			}
		}


		/// <summary>
		/// reg_timeout is an int with no unit or bounds set here.
		/// </summary>
		public int reg_timeout
		{
			get
			{
				return _row.reg_timeout;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("reg_timeout", value);
				OnPropertyChanged("reg_timeout");
			}
		}


		
		/// <summary>
		/// Used for a new entity: setDefaultValues runs first, then bindEvents. The row-taking
		/// constructor skips defaults and only binds.
		/// </summary>
		internal LINE_STATE(ServerModel model,ModelMapper mapper) : base(model,mapper)
		{
            setDefaultValues();
		    bindEvents();
		}
		
		internal LINE_STATE(ServerModel model, ModelMapper mapper, GenDbLINE_STATE row) : base(model,mapper,row)
		{
		    bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		public static Type RowType = typeof(GenDbLINE_STATE);
    }
}
