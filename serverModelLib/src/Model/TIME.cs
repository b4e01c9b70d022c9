using System;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
	/// <summary>
	/// The server's clock, one row: time is kept as whole seconds since 1970-01-01 UTC and read
	/// in local time, like the other time columns.
	/// </summary>
	public class TIME : EntityBase<GenDbTIME, TIME>
	{
		//time
		public DateTime time
		{
			get { return new DateTime(1970, 1, 1).AddSeconds(_row.time).ToLocalTime();}
		}

		#region EntityBase Requirements

		public static Type RowType = typeof(GenDbTIME);

		internal TIME(ServerModel model, ModelMapper mapper, GenDbTIME row) : base(model, mapper, row)
		{
			bindEvents();
		}

		#endregion
	}
}
