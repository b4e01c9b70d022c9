/*
 * Wraps one tunnel row with two eager references, the CONNECTION it uses and another TUNNEL row,
 * each passed through CheckLazy on read; IsReadOnly is fixed at true, so the setters do nothing.
 */
using System;
using NLog;
using pclibCS.Database;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
namespace serverModelLib.Model
{
	public class TUNNEL : EntityBase<GenDbTUNNEL, TUNNEL>
    {
		public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }
		
		[ManyToOne("conn_id", FetchType = FetchType.EAGER)]
		private CONNECTION _conn_id;
		public CONNECTION conn_id
		{
			get
			{
			    CheckLazy("_conn_id");
			    return _conn_id;
			}
			set
			{
			    if (IsReadOnly)
			        return;
			    _conn_id = value;
				UpdateColumn("_conn_id", value);
				OnPropertyChanged("conn_id");
			}
		}


		/// <summary>
		/// The reference type is TUNNEL itself, so one tunnel row can point at another tunnel row
		/// through itunnel_id.
		/// </summary>
		[ManyToOne("itunnel_id", FetchType = FetchType.EAGER)]
		private TUNNEL _itunnel_id;
		public TUNNEL itunnel_id
		{
			get
			{
			    CheckLazy("_itunnel_id");
			    return _itunnel_id;
			}
			set
			{
			    if (IsReadOnly)
			        return;
			    _itunnel_id = value;
				UpdateColumn("_itunnel_id", value);
				OnPropertyChanged("itunnel_id");
			}
		}


		
		/// <summary>
		/// Same order as the other entities: empty defaults, then bindEvents.
		/// </summary>
		internal TUNNEL(ServerModel model,ModelMapper mapper) : base(model,mapper)
		{
            setDefaultValues();
		    bindEvents();
		}
		
		internal TUNNEL(ServerModel model, ModelMapper mapper, GenDbTUNNEL row) : base(model,mapper,row)
		{
		    bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		public static Type RowType = typeof(GenDbTUNNEL);
    }
}
