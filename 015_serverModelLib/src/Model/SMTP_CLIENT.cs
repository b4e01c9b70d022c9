using System;
using NLog;
using pclibCS.Database;
using pclibCS.Database.Model;
using pclibCS.Generated.GeneratedTables;
using serverModelLib;
namespace serverModelLib.Model
{
	/// <summary>
	/// Wraps one mail server settings row. Setters update the column first, then raise the change.
	/// </summary>
	public class SMTP_CLIENT : EntityBase<GenDbSMTP_CLIENT, SMTP_CLIENT>
    {
		
		public GenSMTP_CLIENT_TYPE type
		{
			get
			{
				return _row.type;
			}
			set
			{
			    // Writes are dropped silently when the entity is read-only.
			    if (IsReadOnly)
			        return;
				UpdateColumn("type", value);
				OnPropertyChanged("type");
			}
		}


		public int build_in
		{
			get
			{
				return _row.build_in;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("build_in", value);
				OnPropertyChanged("build_in");
			}
		}


		public string server
		{
			get
			{
				return _row.server;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("server", value);
				OnPropertyChanged("server");
			}
		}


		public string username
		{
			get
			{
				return _row.username;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("username", value);
				OnPropertyChanged("username");
			}
		}


		public string password
		{
			get
			{
				return _row.password;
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
				return _row.from_url;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("from_url", value);
				OnPropertyChanged("from_url");
			}
		}


		
		/// <summary>
		/// New-entity constructor: defaults are applied before event binding, so no handlers run
		/// for them.
		/// </summary>
		internal SMTP_CLIENT(ServerModel model,ModelMapper mapper) : base(model,mapper)
		{
            setDefaultValues();
		    bindEvents();
		}
		
		/// <summary>
		/// Loads from an existing row; defaults are skipped so stored values stay.
		/// </summary>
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
