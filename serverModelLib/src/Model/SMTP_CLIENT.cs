/*
 * Wraps one SMTP client settings row: auth type, port, server, credentials and sender, each read
 * from the generated row and written back via UpdateColumn unless IsReadOnly blocks it.
 */
using System;
using NLog;
using pclibCS.Database;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
namespace serverModelLib.Model
{
	public class SMTP_CLIENT : EntityBase<GenDbSMTP_CLIENT, SMTP_CLIENT>
    {
		
		/// <summary>
		/// auth_type comes back as the GenSMTP_AUTH_TYPE enum stored in the row, with no
		/// conversion.
		/// </summary>
		public GenSMTP_AUTH_TYPE auth_type
		{
			get
			{
				return _row.auth_type;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("auth_type", value);
				OnPropertyChanged("auth_type");
			}
		}


		/// <summary>
		/// port is an int with no range check here, so a value outside the TCP range 0 to 65535 is
		/// passed to UpdateColumn as given.
		/// </summary>
		public int port
		{
			get
			{
				return _row.port;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("port", value);
				OnPropertyChanged("port");
			}
		}


		public string smtp_server
		{
			get
			{
				return GetStringColumnValue(_row.smtp_server);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("smtp_server", value);
				OnPropertyChanged("smtp_server");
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
		/// Unlike LINE_STATE, this class does not force IsReadOnly to true, so this setter can
		/// write the password column.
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


		public string from_url
		{
			get
			{
				return GetStringColumnValue(_row.from_url);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("from_url", value);
				OnPropertyChanged("from_url");
			}
		}


		
		internal SMTP_CLIENT(ServerModel model,ModelMapper mapper) : base(model,mapper)
		{
            setDefaultValues();
		    bindEvents();
		}
		
		internal SMTP_CLIENT(ServerModel model, ModelMapper mapper, GenDbSMTP_CLIENT row) : base(model,mapper,row)
		{
		    bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		public static Type RowType = typeof(GenDbSMTP_CLIENT);
    }
}
