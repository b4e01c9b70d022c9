/*
 * Wraps one connection row: three eager many-to-one references (two to USER, one to LIFT) plus an
 * address and two ports. Scalar getters read the generated row directly, while reference getters
 * call CheckLazy with the backing field name before returning the field. The class fixes
 * IsReadOnly at true, so every setter exits at its first check.
 */
using System;
using NLog;
using pclibCS.Database;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
namespace serverModelLib.Model
{
	public class CONNECTION : EntityBase<GenDbCONNECTION, CONNECTION>
    {
		public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }
		
		/// <summary>
		/// The same USER type backs both user_id and communicator_id; each is mapped through its
		/// own column name in the attribute.
		/// </summary>
		[ManyToOne("user_id", FetchType = FetchType.EAGER)]
		private USER _user_id;
		public USER user_id
		{
			get
			{
			    // CheckLazy gets the backing field name, not the property name, so this string
			    // must match the private field declared above.
			    CheckLazy("_user_id");
			    return _user_id;
			}
			set
			{
			    if (IsReadOnly)
			        return;
			    _user_id = value;
				// Unreached while IsReadOnly is true; it keys the update by the backing field
				// name, while the event below uses the public property name.
				UpdateColumn("_user_id", value);
				OnPropertyChanged("user_id");
			}
		}


		[ManyToOne("lift_id", FetchType = FetchType.EAGER)]
		private LIFT _lift_id;
		public LIFT lift_id
		{
			get
			{
			    CheckLazy("_lift_id");
			    return _lift_id;
			}
			set
			{
			    if (IsReadOnly)
			        return;
			    _lift_id = value;
				UpdateColumn("_lift_id", value);
				OnPropertyChanged("lift_id");
			}
		}


		[ManyToOne("communicator_id", FetchType = FetchType.EAGER)]
		private USER _communicator_id;
		public USER communicator_id
		{
			get
			{
			    CheckLazy("_communicator_id");
			    return _communicator_id;
			}
			set
			{
			    if (IsReadOnly)
			        return;
			    _communicator_id = value;
				UpdateColumn("_communicator_id", value);
				OnPropertyChanged("communicator_id");
			}
		}


		public string ip_addr
		{
			get
			{
				return GetStringColumnValue(_row.ip_addr);
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("ip_addr", value);
				OnPropertyChanged("ip_addr");
			}
		}


		public int lport
		{
			get
			{
				return _row.lport;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("lport", value);
				OnPropertyChanged("lport");
			}
		}


		public int rport
		{
			get
			{
				return _row.rport;
			}
			set
			{
			    if (IsReadOnly)
			        return;
				UpdateColumn("rport", value);
				OnPropertyChanged("rport");
			}
		}


		
		internal CONNECTION(ServerModel model,ModelMapper mapper) : base(model,mapper)
		{
            setDefaultValues();
		    bindEvents();
		}
		
		internal CONNECTION(ServerModel model, ModelMapper mapper, GenDbCONNECTION row) : base(model,mapper,row)
		{
		    bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		public static Type RowType = typeof(GenDbCONNECTION);
    }
}
