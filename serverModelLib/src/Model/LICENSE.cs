/*
 * Wraps one licence row from the server as a bindable entity. Getters read the generated row in
 * _row: string columns pass through GetStringColumnValue, while the int columns and the state enum
 * are returned as stored. Every setter follows the same pattern of UpdateColumn then
 * OnPropertyChanged, but IsReadOnly is fixed at true, so each one returns at its first check.
 * There are two internal constructors. One builds a new entity and applies defaults before binding
 * events; the other wraps an existing row and only binds events.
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
	/// Licence data, always read-only; limits and usage come only from the server.
	/// </summary>
	public class LICENSE : EntityBase<GenDbLICENSE, LICENSE>
    {
		/// <summary>
		/// Returns true unconditionally. Every setter below therefore exits before UpdateColumn,
		/// and assignments, including ones from data bindings, are dropped without an error or
		/// change notice.
		/// </summary>
		public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }
		
		public int users
		{
			get
			{
				return _row.users;
			}
			set
			{
			    // The check comes first so that an ignored assignment raises no PropertyChanged
			    // either.
			    if (IsReadOnly)
			        return;
				UpdateColumn("users", value);
				OnPropertyChanged("users");
			}
		}


		public int lifts
		{
			get
			{
				return _row.lifts;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("lifts", value);
				OnPropertyChanged("lifts");
			}
		}


		/// <summary>
		/// Expiry and usage are both counted in hours, for example expire_hours 720 with used_hours
		/// 700 leaves 20 hours.
		/// </summary>
		public int expire_hours
		{
			get
			{
				return _row.expire_hours;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("expire_hours", value);
				OnPropertyChanged("expire_hours");
			}
		}


		public int used_hours
		{
			get
			{
				return _row.used_hours;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("used_hours", value);
				OnPropertyChanged("used_hours");
			}
		}


		public string features
		{
			get
			{
				// String columns are read through GetStringColumnValue rather than returned
				// directly, unlike the int and enum columns.
				return GetStringColumnValue(_row.features);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("features", value);
				OnPropertyChanged("features");
			}
		}


		public string product
		{
			get
			{
				return GetStringColumnValue(_row.product);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("product", value);
				OnPropertyChanged("product");
			}
		}


		public string os
		{
			get
			{
				return GetStringColumnValue(_row.os);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("os", value);
				OnPropertyChanged("os");
			}
		}


		public string name
		{
			get
			{
				return GetStringColumnValue(_row.name);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("name", value);
				OnPropertyChanged("name");
			}
		}


		public string company
		{
			get
			{
				return GetStringColumnValue(_row.company);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("company", value);
				OnPropertyChanged("company");
			}
		}


		public string mail
		{
			get
			{
				return GetStringColumnValue(_row.mail);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("mail", value);
				OnPropertyChanged("mail");
			}
		}


		public string server_id
		{
			get
			{
				return GetStringColumnValue(_row.server_id);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("server_id", value);
				OnPropertyChanged("server_id");
			}
		}


		/// <summary>
		/// Licence state as an enum.
		/// </summary>
		public GenLICENSE_STATE state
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


		
		/// <summary>
		/// New-entity constructor: defaults are applied before events are bound.
		/// </summary>
		internal LICENSE(ServerModel model,ModelMapper mapper) : base(model,mapper)
		{
            // setDefaultValues has an empty body, so a new LICENSE keeps whatever values its base
            // constructor gives the row.
            setDefaultValues();
		    bindEvents();
		}
		
		internal LICENSE(ServerModel model, ModelMapper mapper, GenDbLICENSE row) : base(model,mapper,row)
		{
		    bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		/// <summary>
		/// A public static field naming the generated row type that this entity wraps.
		/// </summary>
		public static Type RowType = typeof(GenDbLICENSE);
    }
}
