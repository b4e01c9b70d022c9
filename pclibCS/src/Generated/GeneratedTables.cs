using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using pclibCS.Database.Cache.Attributes;

namespace pclibCS.Generated 
{
	//
	// Tables
	//
	public class GeneratedTables : GeneratedTablesBase
	{
		//! List of table by row id
		public Dictionary<GenTABLE_TYPE, Dictionary<uint, GenTableBase>> Tables;
		/// <summary>
		/// Holds one flag per table kind. Every flag starts false here and is reset to false by
		/// Clear.
		/// </summary>
		public Dictionary<GenTABLE_TYPE, Boolean> NotifiedTables;
		/// <summary>
		/// Maps each table kind to its row class. Only kinds that have an AddGenTableType method
		/// get an entry.
		/// </summary>
		public Dictionary<GenTABLE_TYPE, Type> TableTypes;
		/// <summary>
		/// This is the reverse of TableTypes and must stay one-to-one with it. AddRow and RemoveRow
		/// find a row's table through this map.
		/// </summary>
		public Dictionary<Type, GenTABLE_TYPE> TableTypesReverse;
		/// <summary>
		/// The single instance handed out by GetInstance. It is null until the first call and set
		/// back to null by Clear.
		/// </summary>
		private static GeneratedTables _instance;
		/// <summary>
		/// A row id of 0 means "no row". Reference and foreign-key fields default to 0, so a
		/// freshly created row points at nothing.
		/// </summary>
		public const int InvalidRowId = 0;

		/// <summary>
		/// Returns the shared registry, building it on the first call.
		/// </summary>
		internal static GeneratedTables GetInstance()
		{
			GeneratedTables ins = (_instance == null) ? new GeneratedTables() : _instance;
			_instance = ins;
			// Lazily creates the single shared registry on first call and returns the same object
			// until Clear drops it. Nothing here locks, so two threads making the first call
			// together can each build their own registry.
			return ins;
		}

		/// <summary>
		/// Stores a row under its table kind, keyed by the row's id.
		/// </summary>
		internal void AddRow(GenTableBase row)
		{
			// The row's exact runtime type picks the table. A type that was never registered makes
			// the reverse lookup throw KeyNotFoundException. Dictionary.Add throws
			// ArgumentException when that table already holds the same id.
			Tables[this.TableTypesReverse[row.GetType()]].Add(row.id, row);
		}

		/// <summary>
		/// Removes the stored row that has this row's id from its table.
		/// </summary>
		internal void RemoveRow(GenTableBase row)
		{
			// Removing by id ignores which object is passed, so any row of the same type with that
			// id removes the stored entry. An id that is not present is a silent no-op.
			Tables[this.TableTypesReverse[row.GetType()]].Remove(row.id);
		}

		/// <summary>
		/// Empties every table and resets every notified flag, then forgets the shared instance.
		/// </summary>
		internal void Clear()
		{
			// Walks every table kind below MAX. This relies on GenTABLE_TYPE counting up from 0
			// with no gaps, so that every kind has an entry in Tables and NotifiedTables.
			for (int i = 0; i < (int)GenTABLE_TYPE.MAX; i++)
			{
				this.Tables[(GenTABLE_TYPE)i].Clear();
				this.NotifiedTables[(GenTABLE_TYPE)i] = false;
			}
			// Dropping the instance makes the next GetInstance build a fresh registry and run the
			// reflection pass again. Anyone still holding this object keeps a registry whose
			// tables are empty and whose notified flags are all false.
			_instance = null;
		}

		/// <summary>
		/// Builds empty per-kind tables, then fills the type maps by calling every AddGenTableType
		/// method.
		/// </summary>
		private GeneratedTables()
		{
			this.Tables = new Dictionary<GenTABLE_TYPE, Dictionary<uint, GenTableBase>>();
			this.NotifiedTables = new Dictionary<GenTABLE_TYPE, Boolean>();
			this.TableTypes = new Dictionary<GenTABLE_TYPE, Type>();
			this.TableTypesReverse = new Dictionary<Type, GenTABLE_TYPE>();

			// Creates an empty row table and a false notified flag for each kind before the
			// reflection pass. This way Tables always has an entry for every kind, even one with
			// no row type registered.
			for (int i = 0; i < (int)GenTABLE_TYPE.MAX; i++)
			{
				this.Tables.Add((GenTABLE_TYPE)i, new Dictionary<uint, GenTableBase>());
				this.NotifiedTables.Add((GenTABLE_TYPE)i, false);
			}

			// Every public method whose name starts with "AddGenTableType" is invoked once, in
			// whatever order reflection returns them. A new table kind therefore needs a matching
			// public, parameterless method with that prefix. If two such methods register the same
			// type, the second Add throws inside the constructor.
			foreach (System.Reflection.MethodInfo mi in this.GetType().GetMethods())
			{
				if (mi.Name.StartsWith("AddGenTableType"))
				{
					mi.Invoke(this, new object[] {});
				}
			}

		}

		/// <summary>
		/// Each AddGenTableType method registers one row class in both directions. Calling the same
		/// method twice throws on the duplicate key.
		/// </summary>
		public void AddGenTableTypePARAM()
		{
			this.TableTypes.Add(GenTABLE_TYPE.PARAM, typeof(GenDbPARAM));
			this.TableTypesReverse.Add(typeof(GenDbPARAM), GenTABLE_TYPE.PARAM);
		}

		public void AddGenTableTypeSTATE_TABLE()
		{
			this.TableTypes.Add(GenTABLE_TYPE.STATE_TABLE, typeof(GenDbSTATE_TABLE));
			this.TableTypesReverse.Add(typeof(GenDbSTATE_TABLE), GenTABLE_TYPE.STATE_TABLE);
		}

		public void AddGenTableTypeUSER_CHANNEL_TYPE()
		{
			this.TableTypes.Add(GenTABLE_TYPE.USER_CHANNEL_TYPE, typeof(GenDbUSER_CHANNEL_TYPE));
			this.TableTypesReverse.Add(typeof(GenDbUSER_CHANNEL_TYPE), GenTABLE_TYPE.USER_CHANNEL_TYPE);
		}

		public void AddGenTableTypeUSER_TRIGGER_TYPE()
		{
			this.TableTypes.Add(GenTABLE_TYPE.USER_TRIGGER_TYPE, typeof(GenDbUSER_TRIGGER_TYPE));
			this.TableTypesReverse.Add(typeof(GenDbUSER_TRIGGER_TYPE), GenTABLE_TYPE.USER_TRIGGER_TYPE);
		}

		public void AddGenTableTypeROLE()
		{
			this.TableTypes.Add(GenTABLE_TYPE.ROLE, typeof(GenDbROLE));
			this.TableTypesReverse.Add(typeof(GenDbROLE), GenTABLE_TYPE.ROLE);
		}

		public void AddGenTableTypeCOMPANY()
		{
			this.TableTypes.Add(GenTABLE_TYPE.COMPANY, typeof(GenDbCOMPANY));
			this.TableTypesReverse.Add(typeof(GenDbCOMPANY), GenTABLE_TYPE.COMPANY);
		}

		public void AddGenTableTypeUSER()
		{
			this.TableTypes.Add(GenTABLE_TYPE.USER, typeof(GenDbUSER));
			this.TableTypesReverse.Add(typeof(GenDbUSER), GenTABLE_TYPE.USER);
		}

		public void AddGenTableTypeLIFT()
		{
			this.TableTypes.Add(GenTABLE_TYPE.LIFT, typeof(GenDbLIFT));
			this.TableTypesReverse.Add(typeof(GenDbLIFT), GenTABLE_TYPE.LIFT);
		}

		public void AddGenTableTypeLIFT_GROUP()
		{
			this.TableTypes.Add(GenTABLE_TYPE.LIFT_GROUP, typeof(GenDbLIFT_GROUP));
			this.TableTypesReverse.Add(typeof(GenDbLIFT_GROUP), GenTABLE_TYPE.LIFT_GROUP);
		}

		public void AddGenTableTypeLIFT_GROUP_USER()
		{
			this.TableTypes.Add(GenTABLE_TYPE.LIFT_GROUP_USER, typeof(GenDbLIFT_GROUP_USER));
			this.TableTypesReverse.Add(typeof(GenDbLIFT_GROUP_USER), GenTABLE_TYPE.LIFT_GROUP_USER);
		}

		public void AddGenTableTypeLINES_CFG()
		{
			this.TableTypes.Add(GenTABLE_TYPE.LINES_CFG, typeof(GenDbLINES_CFG));
			this.TableTypesReverse.Add(typeof(GenDbLINES_CFG), GenTABLE_TYPE.LINES_CFG);
		}

		public void AddGenTableTypeLINE_CFG()
		{
			this.TableTypes.Add(GenTABLE_TYPE.LINE_CFG, typeof(GenDbLINE_CFG));
			this.TableTypesReverse.Add(typeof(GenDbLINE_CFG), GenTABLE_TYPE.LINE_CFG);
		}

		public void AddGenTableTypeCHECKING_CALL()
		{
			this.TableTypes.Add(GenTABLE_TYPE.CHECKING_CALL, typeof(GenDbCHECKING_CALL));
			this.TableTypesReverse.Add(typeof(GenDbCHECKING_CALL), GenTABLE_TYPE.CHECKING_CALL);
		}

		public void AddGenTableTypeALARM_CALL()
		{
			this.TableTypes.Add(GenTABLE_TYPE.ALARM_CALL, typeof(GenDbALARM_CALL));
			this.TableTypesReverse.Add(typeof(GenDbALARM_CALL), GenTABLE_TYPE.ALARM_CALL);
		}

		public void AddGenTableTypeCHECKING_CALL_LAST()
		{
			this.TableTypes.Add(GenTABLE_TYPE.CHECKING_CALL_LAST, typeof(GenDbCHECKING_CALL_LAST));
			this.TableTypesReverse.Add(typeof(GenDbCHECKING_CALL_LAST), GenTABLE_TYPE.CHECKING_CALL_LAST);
		}

		public void AddGenTableTypeALARM_CALL_LAST()
		{
			this.TableTypes.Add(GenTABLE_TYPE.ALARM_CALL_LAST, typeof(GenDbALARM_CALL_LAST));
			this.TableTypesReverse.Add(typeof(GenDbALARM_CALL_LAST), GenTABLE_TYPE.ALARM_CALL_LAST);
		}

		public void AddGenTableTypeOUTGOING_CALL()
		{
			this.TableTypes.Add(GenTABLE_TYPE.OUTGOING_CALL, typeof(GenDbOUTGOING_CALL));
			this.TableTypesReverse.Add(typeof(GenDbOUTGOING_CALL), GenTABLE_TYPE.OUTGOING_CALL);
		}

		public void AddGenTableTypeUSER_LIFT()
		{
			this.TableTypes.Add(GenTABLE_TYPE.USER_LIFT, typeof(GenDbUSER_LIFT));
			this.TableTypesReverse.Add(typeof(GenDbUSER_LIFT), GenTABLE_TYPE.USER_LIFT);
		}

		public void AddGenTableTypeFS_STORAGE()
		{
			this.TableTypes.Add(GenTABLE_TYPE.FS_STORAGE, typeof(GenDbFS_STORAGE));
			this.TableTypesReverse.Add(typeof(GenDbFS_STORAGE), GenTABLE_TYPE.FS_STORAGE);
		}

		public void AddGenTableTypePLAN()
		{
			this.TableTypes.Add(GenTABLE_TYPE.PLAN, typeof(GenDbPLAN));
			this.TableTypesReverse.Add(typeof(GenDbPLAN), GenTABLE_TYPE.PLAN);
		}

		public void AddGenTableTypeLIFT_TEL_NUM()
		{
			this.TableTypes.Add(GenTABLE_TYPE.LIFT_TEL_NUM, typeof(GenDbLIFT_TEL_NUM));
			this.TableTypesReverse.Add(typeof(GenDbLIFT_TEL_NUM), GenTABLE_TYPE.LIFT_TEL_NUM);
		}

		public void AddGenTableTypeSCHEDULER()
		{
			this.TableTypes.Add(GenTABLE_TYPE.SCHEDULER, typeof(GenDbSCHEDULER));
			this.TableTypesReverse.Add(typeof(GenDbSCHEDULER), GenTABLE_TYPE.SCHEDULER);
		}

		public void AddGenTableTypeTASK()
		{
			this.TableTypes.Add(GenTABLE_TYPE.TASK, typeof(GenDbTASK));
			this.TableTypesReverse.Add(typeof(GenDbTASK), GenTABLE_TYPE.TASK);
		}

		public void AddGenTableTypeSMTP_CLIENT()
		{
			this.TableTypes.Add(GenTABLE_TYPE.SMTP_CLIENT, typeof(GenDbSMTP_CLIENT));
			this.TableTypesReverse.Add(typeof(GenDbSMTP_CLIENT), GenTABLE_TYPE.SMTP_CLIENT);
		}

		public void AddGenTableTypeSHAFT()
		{
			this.TableTypes.Add(GenTABLE_TYPE.SHAFT, typeof(GenDbSHAFT));
			this.TableTypesReverse.Add(typeof(GenDbSHAFT), GenTABLE_TYPE.SHAFT);
		}

		public void AddGenTableTypeLIFT_GROUP_PLAN()
		{
			this.TableTypes.Add(GenTABLE_TYPE.LIFT_GROUP_PLAN, typeof(GenDbLIFT_GROUP_PLAN));
			this.TableTypesReverse.Add(typeof(GenDbLIFT_GROUP_PLAN), GenTABLE_TYPE.LIFT_GROUP_PLAN);
		}

		public void AddGenTableTypeREPORT()
		{
			this.TableTypes.Add(GenTABLE_TYPE.REPORT, typeof(GenDbREPORT));
			this.TableTypesReverse.Add(typeof(GenDbREPORT), GenTABLE_TYPE.REPORT);
		}

		public void AddGenTableTypeREPORT_EMAIL_DESTINATION()
		{
			this.TableTypes.Add(GenTABLE_TYPE.REPORT_EMAIL_DESTINATION, typeof(GenDbREPORT_EMAIL_DESTINATION));
			this.TableTypesReverse.Add(typeof(GenDbREPORT_EMAIL_DESTINATION), GenTABLE_TYPE.REPORT_EMAIL_DESTINATION);
		}

		public void AddGenTableTypeREPORT_USER_DESTINATION()
		{
			this.TableTypes.Add(GenTABLE_TYPE.REPORT_USER_DESTINATION, typeof(GenDbREPORT_USER_DESTINATION));
			this.TableTypesReverse.Add(typeof(GenDbREPORT_USER_DESTINATION), GenTABLE_TYPE.REPORT_USER_DESTINATION);
		}

		public void AddGenTableTypeERROR_CALL()
		{
			this.TableTypes.Add(GenTABLE_TYPE.ERROR_CALL, typeof(GenDbERROR_CALL));
			this.TableTypesReverse.Add(typeof(GenDbERROR_CALL), GenTABLE_TYPE.ERROR_CALL);
		}

		public void AddGenTableTypeCONNECTION()
		{
			this.TableTypes.Add(GenTABLE_TYPE.CONNECTION, typeof(GenDbCONNECTION));
			this.TableTypesReverse.Add(typeof(GenDbCONNECTION), GenTABLE_TYPE.CONNECTION);
		}

		public void AddGenTableTypeTUNNEL()
		{
			this.TableTypes.Add(GenTABLE_TYPE.TUNNEL, typeof(GenDbTUNNEL));
			this.TableTypesReverse.Add(typeof(GenDbTUNNEL), GenTABLE_TYPE.TUNNEL);
		}

		public void AddGenTableTypeNOTIFICATION()
		{
			this.TableTypes.Add(GenTABLE_TYPE.NOTIFICATION, typeof(GenDbNOTIFICATION));
			this.TableTypesReverse.Add(typeof(GenDbNOTIFICATION), GenTABLE_TYPE.NOTIFICATION);
		}

		public void AddGenTableTypeLINE_STATE()
		{
			this.TableTypes.Add(GenTABLE_TYPE.LINE_STATE, typeof(GenDbLINE_STATE));
			this.TableTypesReverse.Add(typeof(GenDbLINE_STATE), GenTABLE_TYPE.LINE_STATE);
		}

		public void AddGenTableTypeLINES_STATE()
		{
			this.TableTypes.Add(GenTABLE_TYPE.LINES_STATE, typeof(GenDbLINES_STATE));
			this.TableTypesReverse.Add(typeof(GenDbLINES_STATE), GenTABLE_TYPE.LINES_STATE);
		}

		public void AddGenTableTypeCHECKING_CALL_PROCESSOR()
		{
			this.TableTypes.Add(GenTABLE_TYPE.CHECKING_CALL_PROCESSOR, typeof(GenDbCHECKING_CALL_PROCESSOR));
			this.TableTypesReverse.Add(typeof(GenDbCHECKING_CALL_PROCESSOR), GenTABLE_TYPE.CHECKING_CALL_PROCESSOR);
		}

		public void AddGenTableTypeFS_ROOT()
		{
			this.TableTypes.Add(GenTABLE_TYPE.FS_ROOT, typeof(GenDbFS_ROOT));
			this.TableTypesReverse.Add(typeof(GenDbFS_ROOT), GenTABLE_TYPE.FS_ROOT);
		}

		public void AddGenTableTypeLICENSE()
		{
			this.TableTypes.Add(GenTABLE_TYPE.LICENSE, typeof(GenDbLICENSE));
			this.TableTypesReverse.Add(typeof(GenDbLICENSE), GenTABLE_TYPE.LICENSE);
		}

		public void AddGenTableTypeTASK_STATE()
		{
			this.TableTypes.Add(GenTABLE_TYPE.TASK_STATE, typeof(GenDbTASK_STATE));
			this.TableTypesReverse.Add(typeof(GenDbTASK_STATE), GenTABLE_TYPE.TASK_STATE);
		}

		public void AddGenTableTypeMAP()
		{
			this.TableTypes.Add(GenTABLE_TYPE.MAP, typeof(GenDbMAP));
			this.TableTypesReverse.Add(typeof(GenDbMAP), GenTABLE_TYPE.MAP);
		}

		public void AddGenTableTypeTIME()
		{
			this.TableTypes.Add(GenTABLE_TYPE.TIME, typeof(GenDbTIME));
			this.TableTypesReverse.Add(typeof(GenDbTIME), GenTABLE_TYPE.TIME);
		}

		/// <summary>
		/// A SetTableDefaults method with an empty body leaves the row with its field initialisers
		/// and zero-filled fields unchanged.
		/// </summary>
		private static void SetTableDefaultsPARAM(GenDbPARAM row)
		{
		}

		private static void SetTableDefaultsSTATE_TABLE(GenDbSTATE_TABLE row)
		{
		}

		private static void SetTableDefaultsUSER_CHANNEL_TYPE(GenDbUSER_CHANNEL_TYPE row)
		{
		}

		private static void SetTableDefaultsUSER_TRIGGER_TYPE(GenDbUSER_TRIGGER_TYPE row)
		{
		}

		/// <summary>
		/// Overrides the field's implicit 0 so that a new role is a dispatcher by default.
		/// </summary>
		private static void SetTableDefaultsROLE(GenDbROLE row)
		{
			row.is_dispatcher = 1;
		}

		private static void SetTableDefaultsCOMPANY(GenDbCOMPANY row)
		{
		}

		private static void SetTableDefaultsUSER(GenDbUSER row)
		{
			// 0 makes the user fall back to the Line rtp port, as described on sip_rtp_port.
			row.sip_rtp_port = 0;
		}

		private static void SetTableDefaultsLIFT(GenDbLIFT row)
		{
		}

		private static void SetTableDefaultsLIFT_GROUP(GenDbLIFT_GROUP row)
		{
			// This is the group's default checking-call interval. The same 72 is the default for
			// LIFT_TEL_NUM.checking_call_periodicity.
			row.tel_num_checking_call_periodicity = 72;
			// The value is stored as a byte buffer sized for 50 characters. This matches the
			// ByValArray size of tel_num_checking_call_resp_type.
			row.tel_num_checking_call_resp_type = GeneratedTablesBase.SetDefaultString("DB_ACCEPT", 50);
		}

		private static void SetTableDefaultsLIFT_GROUP_USER(GenDbLIFT_GROUP_USER row)
		{
		}

		/// <summary>
		/// Applies the default outgoing-call settings: 3 repeats, 10 seconds apart, a 5 second
		/// hangup interval, and at most 8 calls at once.
		/// </summary>
		private static void SetTableDefaultsLINES_CFG(GenDbLINES_CFG row)
		{
			row.outgoing_calls_repeat_cnt = 3;
			row.outgoing_calls_repeat_sec_interval = 10;
			row.outgoing_calls_hangup_sec_interval = 5;
			row.outgoing_calls_max_simultaneous_calls = 8;
			row.clip_length = 9;
			row.log_pjsip = 1;
			// 0 means a random dynamic rtp port is used within accounts.
			row.rtp_port = 0;
		}

		private static void SetTableDefaultsLINE_CFG(GenDbLINE_CFG row)
		{
			// This equals 60 seconds of inactivity.
			row.max_inactivity_duration_ms = 60000;
		}

		private static void SetTableDefaultsCHECKING_CALL(GenDbCHECKING_CALL row)
		{
		}

		private static void SetTableDefaultsALARM_CALL(GenDbALARM_CALL row)
		{
		}

		private static void SetTableDefaultsCHECKING_CALL_LAST(GenDbCHECKING_CALL_LAST row)
		{
		}

		private static void SetTableDefaultsALARM_CALL_LAST(GenDbALARM_CALL_LAST row)
		{
		}

		private static void SetTableDefaultsOUTGOING_CALL(GenDbOUTGOING_CALL row)
		{
		}

		private static void SetTableDefaultsUSER_LIFT(GenDbUSER_LIFT row)
		{
		}

		private static void SetTableDefaultsFS_STORAGE(GenDbFS_STORAGE row)
		{
		}

		private static void SetTableDefaultsPLAN(GenDbPLAN row)
		{
		}

		private static void SetTableDefaultsLIFT_TEL_NUM(GenDbLIFT_TEL_NUM row)
		{
			// The lift's own default checking-call interval, which matches the LIFT_GROUP default
			// of 72.
			row.checking_call_periodicity = 72;
			// Stored in a 50-character buffer to match the field's SizeConst.
			row.lift_checking_call_resp_type = GeneratedTablesBase.SetDefaultString("DB_15", 50);
		}

		private static void SetTableDefaultsSCHEDULER(GenDbSCHEDULER row)
		{
		}

		private static void SetTableDefaultsTASK(GenDbTASK row)
		{
		}

		private static void SetTableDefaultsSMTP_CLIENT(GenDbSMTP_CLIENT row)
		{
		}

		private static void SetTableDefaultsSHAFT(GenDbSHAFT row)
		{
		}

		private static void SetTableDefaultsLIFT_GROUP_PLAN(GenDbLIFT_GROUP_PLAN row)
		{
		}

		private static void SetTableDefaultsREPORT(GenDbREPORT row)
		{
		}

		private static void SetTableDefaultsREPORT_EMAIL_DESTINATION(GenDbREPORT_EMAIL_DESTINATION row)
		{
		}

		private static void SetTableDefaultsREPORT_USER_DESTINATION(GenDbREPORT_USER_DESTINATION row)
		{
		}

		private static void SetTableDefaultsERROR_CALL(GenDbERROR_CALL row)
		{
		}

		/// <summary>
		/// Sequential layout with Pack = 1 places fields in declaration order with no padding
		/// between them. Reordering, inserting or retyping a field in any row class changes the
		/// marshalled record layout.
		/// </summary>
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public abstract class GenTableBase
		{
			/// <summary>
			/// Together with id, this forms the fixed header at the start of every marshalled row.
			/// Derived classes append their fields after these two.
			/// </summary>
			public UInt32 struct_len;
			public UInt32 id;
			/// <summary>
			/// Derived rows override this to run their static SetTableDefaults method. Rows that do
			/// not override it keep their initialiser values.
			/// </summary>
			virtual internal void SetDefaults()
			{ }
		}

		//
		// Table PARAM
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbPARAM : GenTableBase
		{
			/// <summary>
			/// Each string column is a fixed byte array of (characters * 2) bytes, which leaves
			/// room for two bytes per character. StringMaxLength is always one less than the
			/// character count, keeping a slot free for the terminator. For example, 50 characters
			/// becomes 100 bytes with a maximum of 49.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.UNIQUE)]
			public byte[] name; 
			//! Zero terminated string containing value of the parameter
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] value; 
			
			/// <summary>
			/// Routes to the private static defaults method in the outer class. The nested class
			/// can reach that method because nested types may use their enclosing type's private
			/// members.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsPARAM(this);
			}
		}
		//
		// Table STATE_TABLE
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbSTATE_TABLE : GenTableBase
		{
			//! GenTABLE_TYPE of database table (user,logs,...)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 table_type = 0; 
			//! id record in database table
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 row_id = 0; 
			//! modification time of database record
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsSTATE_TABLE(this);
			}
		}
		//
		// Table USER_CHANNEL_TYPE
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbUSER_CHANNEL_TYPE : GenTableBase
		{
			//! user id
			[ForeignKey(GenTABLE_TYPE.USER)]
			public UInt32 user_id = 0; 
			//! symbol identificator for user event type
			public GenCHANNEL_TYPE channel_type_id = GenCHANNEL_TYPE.DB_SMS; 
			/// <summary>
			/// This row kind's modification time.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsUSER_CHANNEL_TYPE(this);
			}
		}
		//
		// Table USER_TRIGGER_TYPE
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbUSER_TRIGGER_TYPE : GenTableBase
		{
			//! user id
			[ForeignKey(GenTABLE_TYPE.USER)]
			public UInt32 user_id = 0; 
			//! symbol identificator for user event type
			public GenTRIGGER_TYPE trigger_type_id = GenTRIGGER_TYPE.DB_BATTERY; 
			/// <summary>
			/// This row kind's modification time.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsUSER_TRIGGER_TYPE(this);
			}
		}
		//
		// Table ROLE
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbROLE : GenTableBase
		{
			//! Name of the role
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.UNIQUE)]
			public byte[] name; 
			//! Zero if user's role can be changed by user himself
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 default_role; 
			//! Permission for this role
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 user_management = 0; 
			/// <summary>
			/// The permission flags from here to surveillance_io_modules all start at 0 for a new
			/// role.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 role_management = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 lift_management = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 lift_management_create_lift = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 lift_management_delete_lift = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 group_management = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 logs_alarm_calls = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 logs_checking_calls = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 logs_outgoing_calls = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 plans = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 storages = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 planned_actions_within_all_lift_groups = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 planned_actions_within_single_lift_group = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 unplanned_actions_within_all_lift_groups = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 unplanned_actions_within_single_lift_group = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 statistics = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 checking_calls_settings = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 export_lifts = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 export_users = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 export_calls = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 import_lifts = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 import_users = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 surveillance_global_map = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 surveillance_io_modules = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 is_technician = 0; 
			/// <summary>
			/// This field has no initialiser; SetTableDefaultsROLE sets it to 1.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 is_dispatcher; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 email_server = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 license = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 logs_error_calls = 0; 
			
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsROLE(this);
			}
		}
		//
		// Table COMPANY
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbCOMPANY : GenTableBase
		{
			//! Name of the company
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] name; 
			/// <summary>
			/// This row kind's modification time.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsCOMPANY(this);
			}
		}
		//
		// Table USER
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbUSER : GenTableBase
		{
			//! Username for login
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (16 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(15)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.UNIQUE)]
			public byte[] username; 
			//! User's password
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (33 * 2))]
			[StringMinLength(2)]
			[StringMaxLength(32)]
			[StringMask(@"^[a-zA-Z0-9_-]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] password; 
			//! Firstname
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] firstname; 
			//! Lastname
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] surname; 
			//! Telephone number
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^^[\x00-\x7F]*$$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] tel_num; 
			//! Email address
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,4}$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] email; 
			//! Description (place) of user
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] description; 
			//! Each bit represent one flag:
			//! bit0: User is locked
			//! bit1: User was removed from database
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 user_flags = 0; 
			//! Name of the user company
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] company; 
			//! Role of the user
			[Reference(GenTABLE_TYPE.ROLE)]
			public UInt32 role = 0; 
			//! user is online - some user logged in
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 is_online = 0; 
			//! last time the user was online
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 last_time_online = 0; 
			//! [sip] user's sip domain
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] sip_domain; 
			//! [sip] user's sip username
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] sip_username; 
			//! [sip] user's sip password
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] sip_password; 
			//! Modification time of the table row
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! [sip] user's sip server
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] sip_server; 
			//! [sip] user's sip registrar
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] sip_registrar; 
			//! [sip] user's sip registration timeout in seconds
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 sip_reg_timeout = 0; 
			//! [sip] user's sip rtp type
			public GenCP_RTP_TYPE sip_rtp_type; 
			//! [sip] user's sip transport type
			public GenCP_TRANSPORT_TYPE sip_transport_type; 
			//! [sip] user's sip rtp port (if set to 0 use Line rtp port instead)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 sip_rtp_port = 0; 
			//! [sip] user's sip port
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 sip_port; 
			//! [sip] if nonzero, use Lines cfg sip settings to obtain all unset/empty attributes (sip_domain, sip_username, etc.)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 sip_use_local = 0; 
			//! [sip] user's sip authentication name
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] sip_authname; 
			
			/// <summary>
			/// Resets sip_rtp_port to 0 so the user uses the Line rtp port.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsUSER(this);
			}
		}
		//
		// Table LIFT
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbLIFT : GenTableBase
		{
			//! Name of the lift
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (16 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(15)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] name; 
			//! lift password
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (33 * 2))]
			[StringMinLength(2)]
			[StringMaxLength(32)]
			[StringMask(@"^[a-zA-Z0-9_-]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] password; 
			//! Localy minted number of the lift
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^\d+$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] lift_id; 
			//! IP address of the Lift's connector
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] ip_address; 
			//! Description of the lift
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] description; 
			//! Building address of the lift
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] address; 
			//! Geocode of the lift's location
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] geocode; 
			//! Local plan of the lift's location
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] local_plan; 
			//! Lift group to which lift is assigned
			[Reference(GenTABLE_TYPE.LIFT_GROUP)]
			public UInt32 lift_group = 0; 
			//! Lift manufacered by
			public GenLIFT_TYPE lift_type; 
			//! States if the lift is authorized for commnication
			public GenLIFT_AUTHORIZATION_TYPE lift_auth_type = GenLIFT_AUTHORIZATION_TYPE.DB_UNKNOWN; 
			//! ID of the plan where the lift is placed
			[Reference(GenTABLE_TYPE.PLAN)]
			public UInt32 plan = 0; 
			//! X position of the lift on the plan
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 plan_pos_x = 0; 
			//! Y position of the lift on the plan
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 plan_pos_y = 0; 
			//! Main telephone number
			[Reference(GenTABLE_TYPE.LIFT_TEL_NUM)]
			public UInt32 tel_num = 0; 
			//! Serial number of the lift connector
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] sn_num; 
			//! camera image obtaining
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 download_cam_image; 
			//! flag for report
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 report_was_sent = 0; 
			//! flag for rescue action status
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 rescue_active = 0; 
			//! ID of the last rescue action event
			[Reference(GenTABLE_TYPE.ERROR_CALL)]
			public UInt32 last_rescue_action_error_call = 0; 
			//! ID of the last battery failed event
			[Reference(GenTABLE_TYPE.ERROR_CALL)]
			public UInt32 last_battery_failed_error_call = 0; 
			//! ID of the last stucked button event
			[Reference(GenTABLE_TYPE.ERROR_CALL)]
			public UInt32 last_stucked_button_error_call = 0; 
			//! ID of the last audio error event
			[Reference(GenTABLE_TYPE.ERROR_CALL)]
			public UInt32 last_audio_error_call = 0; 
			//! if rescue_enabled it is not possible to establish p2p connection from intercom
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 rescue_enabled = 0; 
			/// <summary>
			/// This row kind's modification time.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! show the lift's local plan in the communicator
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 show_plan_communicator = 0; 
			//! show the lift's map in the communicator
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 show_map_communicator = 0; 
			
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsLIFT(this);
			}
		}
		//
		// Table LIFT_GROUP
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbLIFT_GROUP : GenTableBase
		{
			//! Name of the lift group
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.UNIQUE)]
			public byte[] name; 
			//! Optional default lift group for each category
			[Reference(GenTABLE_TYPE.LIFT_GROUP)]
			public UInt32 lift_group = 0; 
			//! default lift type
			public GenLIFT_TYPE lift_type; 
			//! default lift address
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] lift_address; 
			//! default lift plan
			[Reference(GenTABLE_TYPE.PLAN)]
			public UInt32 lift_plan = 0; 
			//! default checking call periodicity
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 tel_num_checking_call_periodicity; 
			//! default alarm call evaluate type
			public GenALARM_CALL_EVALUATE_TYPE tel_num_alarm_call_resp_type = GenALARM_CALL_EVALUATE_TYPE.DB_NORMAL_CALL; 
			//! default checking call evaluate type
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] tel_num_checking_call_resp_type; 
			//! scheduler first run time
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 sch_first_run = 0; 
			//! scheduler iteration number
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 sch_attempts = 0; 
			//! last table modification time
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! license option for the #users. It is always set by setting of license for the lift group! (0..infinite)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 license_users = 0; 
			//! license option for the #intercoms. It is always set by setting of license for the lift group! (0..infinite)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 license_intercoms = 0; 
			
			/// <summary>
			/// Fills in the checking-call periodicity and response-type defaults.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsLIFT_GROUP(this);
			}
		}
		//
		// Table LIFT_GROUP_USER
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbLIFT_GROUP_USER : GenTableBase
		{
			//! Do not modify this table manualy! This table is managed by PHP_WEB and also by stored procedures of #users! 
			[ForeignKey(GenTABLE_TYPE.LIFT_GROUP)]
			public UInt32 lift_group_id = 0; 
			//! Do not modify this table manualy! This table is managed by PHP_WEB and also by stored procedures of #users! 
			[ForeignKey(GenTABLE_TYPE.USER)]
			public UInt32 user_id = 0; 
			//! Do not modify this table manualy! This table is managed by PHP_WEB and also by stored procedures of #users! 
			//! 0 - User is authorized to control the lift group
			//! 1 - User is not authorized to control the lift group
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			/// <summary>
			/// This row kind's modification time.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsLIFT_GROUP_USER(this);
			}
		}
		//
		// Table LINES_CFG
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbLINES_CFG : GenTableBase
		{
			//! 1 - Default line set is activated
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 active; 
			//! Default local port
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 local_port; 
			//! Default number of outgoing calls
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 outgoing_calls_repeat_cnt; 
			//! Default outgoing calls text
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (160 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(159)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] outgoing_calls_message_format; 
			//! Default outgoing calls interval
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 outgoing_calls_repeat_sec_interval; 
			//! Default hangup duration
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 outgoing_calls_hangup_sec_interval; 
			//! Default max # simultaneous calls
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 outgoing_calls_max_simultaneous_calls; 
			/// <summary>
			/// This row kind's modification time.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! Outgoing calls destination numbers (in json format same as message_dest).
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(255)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] outgoing_calls_message_dest; 
			//! Default clip length
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 clip_length; 
			//! Default log pjsip - nonzero for full logging
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 log_pjsip; 
			//! enum GenCP_RTP_TYPE
			public GenCP_RTP_TYPE rtp_type; 
			/// <summary>
			/// An explicit default. UDP is also member 0 of the enum, so a zero-filled record gives
			/// the same value.
			/// </summary>
			public GenCP_TRANSPORT_TYPE transport_type = GenCP_TRANSPORT_TYPE.DB_UDP; 
			//! [pjsip] server certificate used by pjmedia_pjsip_t_handle_events to evaluate message received by transport_type
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (2048 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(2047)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] certificate; 
			//! Default value of rtp port (default is 0 - use random dynamic port within accounts)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 rtp_port = 0; 
			
			/// <summary>
			/// Fills in the outgoing-call, clip, logging and rtp-port defaults.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsLINES_CFG(this);
			}
		}
		//
		// Table LINE_CFG
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbLINE_CFG : GenTableBase
		{
			//! 0 - The configuration is out of design
			//! 1 - The configuration is used by the system ans is valid
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 active = 0; 
			//! ID of group of lines using the configuration
			[ForeignKey(GenTABLE_TYPE.LINES_CFG)]
			public UInt32 lines_cfg_id = 0; 
			//! Domain to register to
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(255)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] domain; 
			//! Username for authentification
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(255)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] username; 
			//! Password for authentification
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(255)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] password; 
			//! Duration in milliseconds
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 max_inactivity_duration_ms; 
			//! Current state of the configuration object
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			/// <summary>
			/// This row kind's modification time.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! Server (registrar) of line
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(255)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] server; 
			//! Registrar of the provider to register to
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(255)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] registrar; 
			//! Are outgoing calls on the line active?
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 outgoing_calls = 0; 
			/// <summary>
			/// The registration timeout, which starts at 0.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 reg_timeout = 0; 
			/// <summary>
			/// This field has no initialiser and no default method sets it, so it stays 0 until it
			/// is assigned.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 is_local; 
			
			/// <summary>
			/// Sets max_inactivity_duration_ms to 60000.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsLINE_CFG(this);
			}
		}
		//
		// Table CHECKING_CALL
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbCHECKING_CALL : GenTableBase
		{
			//! Call timestamp
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 time_stamp = 0; 
			//! Telephone number from which call was made or to which the call was done
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] tel_num; 
			//! Local number of the lift from which call was made to the server
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] lift_id; 
			//! Reference to the lift
			[Reference(GenTABLE_TYPE.LIFT)]
			public UInt32 lift = 0; 
			//! Reference to the lift's telephone number
			[Reference(GenTABLE_TYPE.LIFT_TEL_NUM)]
			public UInt32 lift_tel_num = 0; 
			//! state of the call. See GenCALL_STATE
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			//! call result; See GenCALL_RESULT
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 result = 0; 
			//! Parameter for GenALARM_CALL_RESULT_MORETHAN_ONE_CALL
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] result_string; 
			//! Additional note (for example "who wrote the note")
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] note; 
			//! Modification time of table row
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! type of checking call (incomming, outgoing)
			public GenCHECKING_CALL_TYPE type = GenCHECKING_CALL_TYPE.DB_INCOMING; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsCHECKING_CALL(this);
			}
		}
		//
		// Table ALARM_CALL
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbALARM_CALL : GenTableBase
		{
			//! Call timestamp
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 time_stamp = 0; 
			//! Telephone number from which call was made or to which the call was done
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] tel_num; 
			//! Unique system serial number of the call connector
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] sn_number; 
			//! Reference to the other's end lift
			[Reference(GenTABLE_TYPE.LIFT)]
			public UInt32 lift = 0; 
			//! Reference to the other's end lift's telephone number
			[Reference(GenTABLE_TYPE.LIFT_TEL_NUM)]
			public UInt32 lift_tel_num = 0; 
			//! Reference to the other's end lift's responsible user
			[Reference(GenTABLE_TYPE.USER)]
			public UInt32 user = 0; 
			//! Internal number of the shaft on which call was transferred to lift
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 shaft_number = 0; 
			//! position from which audio unit originated the call
			public GenAUDIO_UNIT_POSITION audio_unit_position = GenAUDIO_UNIT_POSITION.DB_CABINE; 
			//! Additional note
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (300 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(299)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] note; 
			//! State of solving the alarm call
			public GenALARM_CALL_STATE call_state = GenALARM_CALL_STATE.DB_MISSED; 
			//! Was a checking call active with number 'tel_num'?
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			//! time of table row modification
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! Reference to the user who initiated the call
			[Reference(GenTABLE_TYPE.USER)]
			public UInt32 calling_user = 0; 
			//! Reference to the lift's shaft from which the call was initiated
			[Reference(GenTABLE_TYPE.SHAFT)]
			public UInt32 shaft = 0; 
			//! duration in seconds
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 duration = 0; 
			//! 0 - alarm call was issued from outside (outside of the group); 1 - alarm call was issued from inside (both audio units are in the same group)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 internal_call = 0; 
			//! 1 nonzero if intercom call has been terminated by other end
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 completed_elsewhere = 0; 
			//! 1 if the alarm call was dispatched by the server
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 dispatched_by_server = 0; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsALARM_CALL(this);
			}
		}
		//
		// Table CHECKING_CALL_LAST
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbCHECKING_CALL_LAST : GenTableBase
		{
			//! Call timestamp
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 time_stamp = 0; 
			//! Telephone number from which call was made or to which the call was done
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] tel_num; 
			//! Local number of the lift from which call was made to the server
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] lift_id; 
			//! Reference to the lift
			[Reference(GenTABLE_TYPE.LIFT)]
			public UInt32 lift = 0; 
			//! Reference to the lift's telephone number
			[Reference(GenTABLE_TYPE.LIFT_TEL_NUM)]
			public UInt32 lift_tel_num = 0; 
			//! state of the call. See GenCALL_STATE
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			//! call result; See GenCALL_RESULT
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 result = 0; 
			//! Parameter for GenALARM_CALL_RESULT_MORETHAN_ONE_CALL
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] result_string; 
			//! Additional note (for example "who wrote the note")
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] note; 
			//! Modification time of table row
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! type of checking call (incomming, outgoing)
			public GenCHECKING_CALL_TYPE type = GenCHECKING_CALL_TYPE.DB_INCOMING; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsCHECKING_CALL_LAST(this);
			}
		}
		//
		// Table ALARM_CALL_LAST
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbALARM_CALL_LAST : GenTableBase
		{
			//! Call timestamp
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 time_stamp = 0; 
			//! Telephone number from which call was made or to which the call was done
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] tel_num; 
			//! Unique system serial number of the call connector
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] sn_number; 
			//! Reference to the other's end lift
			[Reference(GenTABLE_TYPE.LIFT)]
			public UInt32 lift = 0; 
			//! Reference to the other's end lift's telephone number
			[Reference(GenTABLE_TYPE.LIFT_TEL_NUM)]
			public UInt32 lift_tel_num = 0; 
			//! Reference to the other's end lift's responsible user
			[Reference(GenTABLE_TYPE.USER)]
			public UInt32 user = 0; 
			//! Internal number of the shaft on which call was transferred to lift
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 shaft_number = 0; 
			//! position from which audio unit originated the call
			public GenAUDIO_UNIT_POSITION audio_unit_position = GenAUDIO_UNIT_POSITION.DB_CABINE; 
			//! Additional note
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (300 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(299)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] note; 
			//! State of solving the alarm call
			public GenALARM_CALL_STATE call_state = GenALARM_CALL_STATE.DB_MISSED; 
			//! Was a checking call active with number 'tel_num'?
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			//! time of table row modification
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! Reference to the user who initiated the call
			[Reference(GenTABLE_TYPE.USER)]
			public UInt32 calling_user = 0; 
			//! Reference to the lift's shaft from which the call was initiated
			[Reference(GenTABLE_TYPE.SHAFT)]
			public UInt32 shaft = 0; 
			//! duration in seconds
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 duration = 0; 
			//! 0 - alarm call was issued from outside (outside of the group); 1 - alarm call was issued from inside (both audio units are in the same group)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 internal_call = 0; 
			//! 1 nonzero if intercom call has been terminated by other end
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 completed_elsewhere = 0; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsALARM_CALL_LAST(this);
			}
		}
		//
		// Table OUTGOING_CALL
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbOUTGOING_CALL : GenTableBase
		{
			//! Operator identification number responsible for the call
			[Reference(GenTABLE_TYPE.USER)]
			public UInt32 user = 0; 
			//! Called number (format N-N-N)
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] called_num; 
			//! Additional note
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (300 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(299)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] note; 
			//! Creation timestamp
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 time_stamp = 0; 
			//! Indication, whether there was any answer to the call
			public GenALARM_CALL_STATE call_state = GenALARM_CALL_STATE.DB_MISSED; 
			//! Last modification timestamp
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! state of row
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			//! User who was the call destination
			[Reference(GenTABLE_TYPE.USER)]
			public UInt32 called_user = 0; 
			//! Lift which was the call destination
			[Reference(GenTABLE_TYPE.LIFT)]
			public UInt32 called_lift = 0; 
			//! duration in seconds
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 duration = 0; 
			//! Zero if regular call, nonzero for internal. Internal, because if intercom is calling an intercom, we can use the local network - as a result we can for example transfer direct p2p connection in PJSIP. Moreover this is alarm call.
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 internal_call = 0; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsOUTGOING_CALL(this);
			}
		}
		//
		// Table USER_LIFT
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbUSER_LIFT : GenTableBase
		{
			//! USER reference
			[ForeignKey(GenTABLE_TYPE.USER)]
			public UInt32 user_id = 0; 
			//! LIFT reference
			[ForeignKey(GenTABLE_TYPE.LIFT)]
			public UInt32 lift_id = 0; 
			//! state 0:
			//! 1: some user control lift's with number 'tel_num'
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			/// <summary>
			/// This row kind's modification time.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsUSER_LIFT(this);
			}
		}
		//
		// Table FS_STORAGE
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbFS_STORAGE : GenTableBase
		{
			//! Name of the storage
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] name; 
			//! type of the storage (user defined, list default schemes, lift's firmware, ...)
			public GenFS_STORAGE_TYPE type = GenFS_STORAGE_TYPE.DB_USER_DEFINED; 
			//! root - C:/, / (Linux), ...
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] root; 
			//! path - absolute path to root or db root defined??
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (255 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(254)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] path; 
			//! maximum allowed size of the storage (-1 is unlimited)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int64 maximum_size = 0; 
			//! storage state
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			//! last modification time
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsFS_STORAGE(this);
			}
		}
		//
		// Table PLAN
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbPLAN : GenTableBase
		{
			//! Name of the plan
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] name; 
			//! Relative path to storage
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] file_name; 
			//! Modification time of table row
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! State of the object stored in table row
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsPLAN(this);
			}
		}
		//
		// Table LIFT_TEL_NUM
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbLIFT_TEL_NUM : GenTableBase
		{
			//! Telephone number for the lift
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.UNIQUE)]
			public byte[] tel_num; 
			//! interval of the checking calls from lift
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 checking_call_periodicity; 
			//! type of evaluation of the checking call from lift
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] lift_checking_call_resp_type; 
			/// <summary>
			/// The time of the last checking call, which starts at 0.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 last_checking_call = 0; 
			//! type of evaluation of the alarm call from lift
			public GenALARM_CALL_EVALUATE_TYPE lift_alarm_call_resp_type = GenALARM_CALL_EVALUATE_TYPE.DB_NORMAL_CALL; 
			/// <summary>
			/// The time of the last alarm call, which starts at 0.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 last_alarm_call = 0; 
			//! result string of last checking call
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] last_checking_call_result_string; 
			//! result of last checking call
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 last_checking_call_result; 
			//! modification time of the table row
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			/// <summary>
			/// The row state, which starts at 0.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			//! direction of last checking call
			public GenCHECKING_CALL_TYPE checking_call_direction = GenCHECKING_CALL_TYPE.DB_INCOMING; 
			
			/// <summary>
			/// Sets the periodicity and the checking-call response-type defaults.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsLIFT_TEL_NUM(this);
			}
		}
		//
		// Table SCHEDULER
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbSCHEDULER : GenTableBase
		{
			//! Scheduler type: once, everyday etc., see GenSCHEDULER_TYPE
			public GenSCHEDULER_TYPE type = GenSCHEDULER_TYPE.DB_ONCE; 
			//! ID of the queued task
			[ForeignKey(GenTABLE_TYPE.TASK)]
			public UInt32 task = 0; 
			//! unixtime, when the next action should be executed
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 next_run = 0; 
			//! unixtime, when the first action should be executed (is set only in case of non-once scheduling)
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 first_run = 0; 
			//! unixtime, when the last action has been performed (is set only in case of non-once scheduling)
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 last_run = 0; 
			//! happened actions count (is set only in case of non-once scheduling)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 ran = 0; 
			//! each bit specifies, whether the action is performed in particular minute (minutes <0..60>) (is set only in case of non-once scheduling)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 minutes = 0; 
			//! each bit specifies, whether the action is performed in particular hour (hour <0..24>) (is set only in case of non-once scheduling)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 hours = 0; 
			//! each bit specifies, whether the action is performed in particular day (interval <1..31>) (is set only in case of non-once scheduling)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 days = 0; 
			//! each bit specifies, whether the action is performed in particular week in year (interval <1..53>) (is set only in case of non-once scheduling)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 weeks = 0; 
			//! each bit specifies, whether the action is performed in particular month (interval <1..12>) (is set only in case of non-once scheduling)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 months = 0; 
			//! each bit specifies, whether the action is performed in particular year (interval <2000..2999>) (is set only in case of non-once scheduling) 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 years = 0; 
			//! each bit specifies, whether the action is performed in particular day in month (interval <1..7> monday,...,sunday in this case) (is set only in case of non-once scheduling) (bit manipulation: starts i 0 -> monday)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day1 = 0; 
			/// <summary>
			/// The fields day2 through day32 continue the day1 series. There are 32 fields, one
			/// more than the longest month.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day2 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day3 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day4 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day5 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day6 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day7 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day8 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day9 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day10 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day11 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day12 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day13 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day14 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day15 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day16 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day17 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day18 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day19 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day20 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day21 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day22 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day23 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day24 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day25 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day26 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day27 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day28 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day29 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day30 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day31 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 day32 = 0; 
			//! january (bit manipulation: starts i 0 -> january)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 january = 0; 
			//! february
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 february = 0; 
			//! march
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 march = 0; 
			//! april
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 april = 0; 
			//! may
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 may = 0; 
			//! june
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 june = 0; 
			//! july
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 july = 0; 
			//! august
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 august = 0; 
			//! september
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 september = 0; 
			//! october
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 october = 0; 
			//! november
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 november = 0; 
			//! december
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 december = 0; 
			//! time of the last modification of this object
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! state of the automatic timer (actiwe - 1, inactive 0)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsSCHEDULER(this);
			}
		}
		//
		// Table TASK
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbTASK : GenTableBase
		{
			/// <summary>
			/// An explicit default. This is member 0 of GenTASK_TYPE, which a zero-filled record
			/// also gives.
			/// </summary>
			public GenTASK_TYPE type = GenTASK_TYPE.DB_REMOVE_OLD_CHECKING_CALLS; 
			//! task name
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] name; 
			//! task parameters
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 par1 = 0; 
			/// <summary>
			/// The integer parameters par2 to par4 follow par1 and start at 0.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 par2 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 par3 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 par4 = 0; 
			//! task string parameters
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (200 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(199)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] strpar1; 
			/// <summary>
			/// The second string parameter, with the same 200-character layout as strpar1.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (200 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(199)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] strpar2; 
			/// <summary>
			/// The third string parameter, with the same layout as strpar1.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (200 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(199)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] strpar3; 
			/// <summary>
			/// The fourth string parameter, with the same layout as strpar1.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (200 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(199)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] strpar4; 
			//! time when the row has been modified
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsTASK(this);
			}
		}
		//
		// Table SMTP_CLIENT
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbSMTP_CLIENT : GenTableBase
		{
			//! SMTP server address
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x61-\x7A\x41-\x5A\.\d\-]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] smtp_server; 
			//! SMTP server port
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 port; 
			//! authentication type (DB_NONE = 0, DB_SSL = 1, DB_TLS = 2)
			public GenSMTP_AUTH_TYPE auth_type = GenSMTP_AUTH_TYPE.DB_NONE; 
			//! username for authentication
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] username; 
			//! password for authentication
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] password; 
			//! email address from which we send
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,4}$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] from_url; 
			//! name of the domain of server 
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] domain; 
			//! enable/disable verification of server cert. MUST BE nonzero in production
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 verify; 
			/// <summary>
			/// The row state, which starts at 0.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			/// <summary>
			/// This row kind's modification time.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsSMTP_CLIENT(this);
			}
		}
		//
		// Table SHAFT
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbSHAFT : GenTableBase
		{
			//! Shaft identificator
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 number = 0; 
			//! Shaft name
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] description; 
			//! Address of places whete the shaft has been
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] address; 
			//! Geocode of the lift's location
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] geocode; 
			//! Local plan of the lift's location
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] local_plan; 
			//! Plan id
			[Reference(GenTABLE_TYPE.PLAN)]
			public UInt32 plan = 0; 
			//! x position on plan
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 plan_pos_x = 0; 
			//! y position on plan
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 plan_pos_y = 0; 
			//! Lift reference
			[Reference(GenTABLE_TYPE.LIFT)]
			public UInt32 lift = 0; 
			//! Shaft state
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			/// <summary>
			/// This row kind's modification time.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsSHAFT(this);
			}
		}
		//
		// Table LIFT_GROUP_PLAN
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbLIFT_GROUP_PLAN : GenTableBase
		{
			//! Do not modify this table manualy! This table is managed by PHP_WEB and also by stored procedures of #users! 
			[ForeignKey(GenTABLE_TYPE.LIFT_GROUP)]
			public UInt32 lift_group_id = 0; 
			//! Do not modify this table manualy! This table is managed by PHP_WEB and also by stored procedures of #users! 
			[ForeignKey(GenTABLE_TYPE.PLAN)]
			public UInt32 plan_id = 0; 
			//! Do not modify this table manualy! This table is managed by PHP_WEB and also by stored procedures of #users! 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			/// <summary>
			/// This row kind's modification time.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsLIFT_GROUP_PLAN(this);
			}
		}
		//
		// Table REPORT
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbREPORT : GenTableBase
		{
			//! Is this report the default system report
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 def = 0; 
			//! Lift group from which the report was configured
			[Reference(GenTABLE_TYPE.LIFT_GROUP)]
			public UInt32 lift_group = 0; 
			//! CHECKING CALLS report email body
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (1000 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(999)]
			[StringMask(@"^[^&></']*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] checking_body_text; 
			//! CHECKING CALLS email subject text
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (40 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(39)]
			[StringMask(@"^[^&></']*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] checking_subject_text; 
			//! ALARM CALLS report email body
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (1000 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(999)]
			[StringMask(@"^[^&></']*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] alarm_body_text; 
			//! ALARM CALLS email subject text
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (40 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(39)]
			[StringMask(@"^[^&></']*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] alarm_subject_text; 
			//! OUTGOING CALLS report email body
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (1000 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(999)]
			[StringMask(@"^[^&></']*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] outgoing_body_text; 
			//! OUTGOING CALLS email subject text
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (40 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(39)]
			[StringMask(@"^[^&></']*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] outgoing_subject_text; 
			//! Report the checking calls if they occur?
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 checking_calls = 0; 
			//! Report the alarm calls if they occur?
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 alarm_calls = 0; 
			//! Report the outgoing calls if they occur?
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 outgoing_calls = 0; 
			//! Filtering for the checking calls
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 checking_calls_filter = 0; 
			//! Filtering for the alarm calls
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 alarm_calls_filter = 0; 
			//! Filtering for the outgoing calls
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 outgoing_calls_filter = 0; 
			//! Instantaneous reports
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 is_instant_report_active = 0; 
			//! user defined body text for the instant report
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (1000 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(999)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] instant_body_text; 
			//! user defined subject text for the instant report
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (40 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(39)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] instant_subject_text; 
			//! user defined group description text for the instant report
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (40 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(39)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] instant_group_description; 
			//! state of the table row - active, removed, ...
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			//! Timestamp of the last modification
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! Instantaneous reports of the alarm calls
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 is_instant_report_alarm_calls_active = 0; 
			//! Instantaneous reports of the checking calls
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 is_instant_report_check_calls_active = 0; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsREPORT(this);
			}
		}
		//
		// Table REPORT_EMAIL_DESTINATION
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbREPORT_EMAIL_DESTINATION : GenTableBase
		{
			//! REPORT id
			[ForeignKey(GenTABLE_TYPE.REPORT)]
			public UInt32 report = 0; 
			//! Is this destination the default destination?
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 def = 0; 
			//! email address where to send the CHECKING CALLS report
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,4}$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] checking_call_destination; 
			//! email address where to send the OUTGOING CALLS report
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,4}$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] outgoing_call_destination; 
			//! email address where to send the ALARM CALLS report
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,4}$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] alarm_call_destination; 
			//! state of the row - see GenROW_STATE
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			/// <summary>
			/// This row kind's modification time.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsREPORT_EMAIL_DESTINATION(this);
			}
		}
		//
		// Table REPORT_USER_DESTINATION
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbREPORT_USER_DESTINATION : GenTableBase
		{
			//! report id
			[ForeignKey(GenTABLE_TYPE.REPORT)]
			public UInt32 report = 0; 
			//! users
			[ForeignKey(GenTABLE_TYPE.USER)]
			public UInt32 user = 0; 
			//! state of the row - see GenROW_STATE
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			/// <summary>
			/// This row kind's modification time.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			
			/// <summary>
			/// The defaults method for this row leaves it unchanged.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsREPORT_USER_DESTINATION(this);
			}
		}
		//
		// Table ERROR_CALL
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbERROR_CALL : GenTableBase
		{
			//! Event timestamp
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 time_stamp = 0; 
			//! Telephone of the lift that performed error. Case insensitive.
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] tel_num; 
			//! Identification number of the lift's connector
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] lift_id; 
			//! Reference to the lift
			[Reference(GenTABLE_TYPE.LIFT)]
			public UInt32 lift = 0; 
			//! Reference to a unique telephone number of the lift
			[Reference(GenTABLE_TYPE.LIFT_TEL_NUM)]
			public UInt32 lift_tel_num = 0; 
			//! Internal number of the shaft on which call was transferred to lift
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 shaft_number = 0; 
			//! audio unit position in lift from which the event occured
			public GenAUDIO_UNIT_POSITION audio_unit_position; 
			//! Reference to an id of the user who resolved this event
			[Reference(GenTABLE_TYPE.USER)]
			public UInt32 solver = 0; 
			//! Time of issue solution
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 solution_time = 0; 
			//! type of the event
			public GenERROR_CALL_TYPE type = GenERROR_CALL_TYPE.DB_RESCUE_ACTION; 
			//! state of the event
			public GenERROR_CALL_STATE call_state = GenERROR_CALL_STATE.DB_START; 
			//! Comments on event solution or other details
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (300 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(299)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] note; 
			//! 0 event is unsolved, 1 event is solved
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			//! time of last modification
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			
			/// <summary>
			/// This is the last row class with a SetDefaults override. The classes after it keep
			/// only the empty base method.
			/// </summary>
			internal override void SetDefaults()
			{
				GeneratedTables.SetTableDefaultsERROR_CALL(this);
			}
		}
		//
		// Table CONNECTION
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbCONNECTION : GenTableBase
		{
			//! user in connection
			[ForeignKey(GenTABLE_TYPE.USER)]
			public UInt32 user_id = 0; 
			//! lift in connection
			[ForeignKey(GenTABLE_TYPE.LIFT)]
			public UInt32 lift_id = 0; 
			//! communicator of lift (forwarder)
			[ForeignKey(GenTABLE_TYPE.USER)]
			public UInt32 communicator_id = 0; 
			//! ip address
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] ip_addr; 
			//! local port
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 lport = 0; 
			//! remote port
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 rport = 0; 
			//! updated on table change
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! connection status: GenCONNECTION_STATE
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
		}
		//
		// Table TUNNEL
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbTUNNEL : GenTableBase
		{
			//! connection in which tunnel is running
			[ForeignKey(GenTABLE_TYPE.CONNECTION)]
			public UInt32 conn_id = 0; 
			//! another tunnel
			[ForeignKey(GenTABLE_TYPE.TUNNEL)]
			public UInt32 itunnel_id = 0; 
			//! updated on table change
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! tunnel status: GenTUNNEL_STATE
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
		}
		//
		// Table NOTIFICATION
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbNOTIFICATION : GenTableBase
		{
			//! Table ID of notification
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 table_type = 0; 
			//! Rowid that has changed in table
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 row_id = 0; 
			//! Update status (update, remove, insert)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			//! record modification time
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
		}
		//
		// Table LINE_STATE
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbLINE_STATE : GenTableBase
		{
			//! pjmedia_sip_transport.c requires char* (local inside server) pointer that MUST be preserved also after destruction of Line. Therefore we use local character string that is bind to the line_id provided here.
			//! Since accounts can be used on multiple lines with same cfg_id they must be binded to struct Lines_state, not to struct Line_state.
			[Reference(GenTABLE_TYPE.LINE_CFG)]
			public UInt32 line_cfg_id = 0; 
			//! # remove after call is not conflicting with reconfigure after call, however remove has precedence
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 remove_after_call = 0; 
			/// <summary>
			/// This flag is overridden by remove_after_call when both are set.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 reconfigure_after_call = 0; 
			//! state of non-inactivity
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 active_calls = 0; 
			/// <summary>
			/// This field has no initialiser and stays 0 until it is assigned.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 line_id; 
			//! http://www.voip-info.org/wiki/view/PJSIP+AOR
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(255)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] domain; 
			//! http://www.voip-info.org/wiki/view/PJSIP+Auth+Realm
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(255)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] username; 
			//! http://www.voip-info.org/wiki/view/PJSIP+AOR
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(255)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] password; 
			//! Line registration state code ( 200, 401, 403, 404, ...)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 reg_state_code = 0; 
			//! Detailed information of registration state
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (1024 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(1023)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] reg_state_string; 
			//! enum GenLINE_REGISTRATION_STATE
			public GenLINE_REGISTRATION_STATE registered = GenLINE_REGISTRATION_STATE.DB_STARTING; 
			/// <summary>
			/// The active flag, which starts at 0.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 active = 0; 
			/// <summary>
			/// The row state, which starts at 0.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			/// <summary>
			/// This row kind's modification time.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! http://www.voip-info.org/wiki/view/PJSIP+AOR
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(255)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] server; 
			//! http://www.voip-info.org/wiki/view/PJSIP+AOR
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(255)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] registrar; 
			//! [sip] reg timeout in seconds
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 reg_timeout = 0; 
		}
		//
		// Table LINES_STATE
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbLINES_STATE : GenTableBase
		{
			//! Creator stores struct Lines_cfg here (default starting port +15)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 local_port; 
			//! Creator stores struct Lines_cfg here (2-100)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 maximum_lines_count; 
			//! Creator stores struct Lines_cfg here (0-unlimited, >0-limited number of calls)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 maximum_calls = 0; 
			//! zero for infinite runtime
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 remove_after_call; 
			//! [psl] psl server state
			public GenLINES_STATE state = GenLINES_STATE.DB_STARTING; 
			//! [psl] psl server state
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] state_string; 
			//! [psl] updated on table change
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
			//! [pjsip] log priority/level of pjsip
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 log_pjsip; 
			//! enum GenCP_RTP_TYPE
			public GenCP_RTP_TYPE rtp_type; 
			/// <summary>
			/// An explicit default, equal to enum member 0.
			/// </summary>
			public GenCP_TRANSPORT_TYPE transport_type = GenCP_TRANSPORT_TYPE.DB_UDP; 
			//! [pjsip] server certificate used by pjmedia_pjsip_t_handle_events to evaluate message received by transport_type
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (2048 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(2047)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] certificate; 
			//! Default value of rtp port (default is 0 - use random dynamic port within accounts)
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 rtp_port = 0; 
		}
		//
		// Table CHECKING_CALL_PROCESSOR
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbCHECKING_CALL_PROCESSOR : GenTableBase
		{
			//! Name of the processor defining module
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(255)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] name; 
			//! Pointer to a structure PCLIB_Algorithms.check_call with evaluation functions. In case that it cannot fit to Int32, the string is processed.
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 p_struct_pointer = 0; 
			//! Record modification timestamp
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
		}
		//
		// Table FS_ROOT
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbFS_ROOT : GenTableBase
		{
			//! name of the root (Windows: C:\)
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] drive; 
			//! free bytes in root
			[Constraint(GenCONSTRAINT.NONE)]
			public Int64 free_size = 0; 
			//! total bytes in root
			[Constraint(GenCONSTRAINT.NONE)]
			public Int64 total_size = 0; 
			//! last modification time
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
		}
		//
		// Table LICENSE
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbLICENSE : GenTableBase
		{
			//! max number of users (intercoms) in a group
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 users = 0; 
			//! max number of lifts in a group
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 lifts = 0; 
			//! total license hours
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 expire_hours = 0; 
			//! used license hours
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 used_hours = 0; 
			//! comma separated tags indicating additional features
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] features; 
			//! EVP name
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] product; 
			//! product OS
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] os; 
			//! key name for identification by the server the ls is being run on
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] name; 
			//! license contractor
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] company; 
			//! contractor e-mail
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] mail; 
			//! name of the product that is allowed to operate with this evp file
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] server_id; 
			//! licesne state
			public GenLICENSE_STATE state = GenLICENSE_STATE.OK; 
			//! last modification time
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
		}
		//
		// Table TASK_STATE
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbTASK_STATE : GenTableBase
		{
			//! reference to scheduled task ID, that is being performed
			[Reference(GenTABLE_TYPE.TASK)]
			public UInt32 task_id = 0; 
			//! table scheduled task result
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 result1 = 0; 
			/// <summary>
			/// The fields result2 to result4 follow result1 and start at 0.
			/// </summary>
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 result2 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 result3 = 0; 
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 result4 = 0; 
			//! table scheduled task result: string
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (200 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(199)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] strresult1; 
			/// <summary>
			/// The second string result, laid out like strresult1.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (200 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(199)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] strresult2; 
			/// <summary>
			/// The third string result, laid out like strresult1.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (200 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(199)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] strresult3; 
			/// <summary>
			/// The fourth string result, laid out like strresult1.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (200 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(199)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] strresult4; 
			//! status of task
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			//! updated on table change
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
		}

		//
		// Table MAP
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbMAP : GenTableBase
		{
			//! name of the map service ("default" is the one in use)
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (50 * 2))]
			[StringMinLength(1)]
			[StringMaxLength(49)]
			[StringMask(@"")]
			[Constraint(GenCONSTRAINT.UNIQUE)]
			public byte[] name; 
			//! API key of the map service
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (100 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(99)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] key; 
			//! URL of the map images
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(255)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] url_map; 
			//! URL of the geocoding service
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = (256 * 2))]
			[StringMinLength(0)]
			[StringMaxLength(255)]
			[StringMask(@"^[\x00-\x7F]*$")]
			[Constraint(GenCONSTRAINT.NONE)]
			public byte[] url_addr; 
			//! status of task
			[Constraint(GenCONSTRAINT.NONE)]
			public Int32 state = 0; 
			//! updated on table change
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
		}

		//
		// Table TIME
		//
		[Serializable]
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class GenDbTIME : GenTableBase
		{
			//! server time, seconds since 1970-01-01 UTC
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 time = 0; 
			//! updated on table change
			[Constraint(GenCONSTRAINT.NONE)]
			public UInt32 timestamp = 0; 
		}
		/// <summary>
		/// Several row fields default to or are stored as members of the enums below. Their
		/// implicit numbering from 0 is what gets marshalled, so inserting or reordering members
		/// changes the meaning of stored values.
		/// </summary>
		public enum GenALARM_CALL_EVALUATE_TYPE
		{
			DB_NORMAL_CALL,
			DB_ONE,
			DB_CPC_ANTENNA,
			DB_CPC_KONE,
			DB_P100,
			DB_CPC_ANTENNA_EXT,
			DB_CUSTOM,
			DB_ALARM_TELNUM,
			DB_THREE_ALARM_CALL,
		}
		public enum GenALARM_CALL_STATE
		{
			DB_MISSED,
			DB_DISPATCHED,
			DB_ANSWERED,
			DB_TRANSFERRED,
			DB_UNKNOWN,
			DB_COMPLETED_ELSEWHERE,
		}
		public enum GenAUDIO_UNIT_POSITION
		{
			DB_CABINE,
			DB_CABINE_TOP,
			DB_CABINE_BOTTOM,
			DB_SHAFT_BOTTOM,
			DB_ENGINE_ROOM,
			DB_CABINE2,
			DB_CABINE2_TOP,
			DB_CABINE2_BOTTOM,
			DB_FIREMAN,
		}
		public enum GenCHANNEL_TYPE
		{
			DB_SMS,
			DB_EMAIL,
		}
		public enum GenCHECKING_CALL_TYPE
		{
			DB_INCOMING,
			DB_OUTGOING,
		}
		/// <summary>
		/// Checking-call result codes that carry parameters, written "CODE(expected,received)".
		/// </summary>
		public enum GenCHECKING_COMMON_RESULT_STRING
		{
			CPC_EXPECTED_DIFFERENT_CHARACTER,
		}
		/// <summary>
		/// The flag values start at bit 1, so PRIMARY_KEY is 2, UNIQUE is 4, INDEX is 8 and
		/// AUTOINCREMENT is 16. NONE is 0, and values can be combined with bitwise OR.
		/// </summary>
		[Flags]
		internal enum GenCONSTRAINT
		{
			NONE         = 0,
			PRIMARY_KEY  = 1 << 1,
			UNIQUE       = 1 << 2,
			INDEX        = 1 << 3,
			AUTOINCREMENT= 1 << 4,
		}
		public enum GenCP_RTP_TYPE
		{
			DB_DISABLED,
			DB_OPTIONAL,
			DB_MANDATORY,
			DB_FIRST_AVIALABLE,
			DB_AUTO,
			DB_FIXED,
		}
		public enum GenCP_TRANSPORT_TYPE
		{
			DB_UDP,
			DB_TCP,
			DB_TLS,
		}
		public enum GenERROR_CALL_STATE
		{
			DB_START,
			DB_END,
		}
		public enum GenERROR_CALL_TYPE
		{
			DB_RESCUE_ACTION,
			DB_STUCKED_BUTTON,
			DB_BATTERY_FAILURE,
			DB_AUDIO_ERROR,
		}
		public enum GenFS_STORAGE_TYPE
		{
			DB_USER_DEFINED,
			DB_LIFT_SCHEMES,
			DB_LIFT_FWS,
			DB_LIFT_VMS,
		}
		public enum GenLICENSE_STATE
		{
			OK,
			ERR,
			EXPIRED,
			INVALID,
		}
		public enum GenLIFT_AUTHORIZATION_TYPE
		{
			DB_UNKNOWN,
			DB_AUTHORIZED,
			DB_UNAUTHORIZED,
			DB_LOCAL,
		}
		public enum GenLIFT_TYPE
		{
			DB_UNKNOWN,
			DB_2N_LIFTNET,
			DB_2N_SINGLETALK,
			DB_2N_LIFT8,
			DB_2N_HELIOS,
			DB_2N_LIFT1,
			DB_2N_LIFTIP,
		}
		public enum GenLINES_STATE
		{
			DB_STARTING,
			DB_RUNNING,
			DB_ERROR,
			DB_WAITING_FOR_RECONFIGURE,
		}
		public enum GenLINE_REGISTRATION_STATE
		{
			DB_STARTING,
			DB_NOT_REGISTERED,
			DB_REGISTERED,
		}
		/// <summary>
		/// MAX counts the parameters that come before it.
		/// </summary>
		public enum GenPARAM
		{
			//! Internal IP addres of server
			LISTEN_PORT,
			/// <summary>
			/// The log level parameter.
			/// </summary>
			LOG_LEVEL,
			//! Maximum user tcp connections
			MAX_USER_TCP_CON,
			//! Maximum terminal tcp connections
			MAX_TERMINAL_TCP_CON,
			//! Maximum communicator tcp connections
			MAX_COMMUNICATOR_TCP_CON,
			//! Terminals fw upgrade url
			TERMINAL_FW_URL,
			//! Timeout for keepalive messages
			KEEPALIVE_TIMEOUT,
			//! Period of sending of keepalive messages to user
			KEEPALIVE_SENDING_PERIOD,
			//! HTTP port
			HTTP_PORT,
			//! 1-HTTP Server is on , 0-HTTP server off
			HTTP_ENABLED,
			//! Directory in which server is stored (server.exe)
			APP_DATA_DIR,
			//! Update Period
			UPG_PERIOD,
			//! Update period for periodically uploaded speeches
			UPG_PER_PERIOD,
			//! Port on which server listens - no port -> no listening
			AT_PORT,
			//! True - start periodically speeches' update, false - stop
			AT_ENABLED,
			//! Time at which will be all tcp connections near to server terminated
			SERVER_RESTART,
			//! Period with which speech time synchronization of terminals is performed (default - 1 day)
			TERMINAL_SET_TIME_PERIOD,
			//! Time of day at which speech time synchronization of terminals is performed (default - 5:00)
			TERMINAL_SET_TIME_TIME,
			//! Period in which synchronization of time is performed (default - 60s)
			TIME_SYNCHRONIZATION_PERIOD,
			/// <summary>
			/// This equals the number of parameters listed before it.
			/// </summary>
			MAX,
		}
		public enum GenSCHEDULER_TYPE
		{
			DB_ONCE,
			DB_HOURLY,
			DB_DAILY,
			DB_WEEKLY,
			DB_MONTHLY,
		}
		public enum GenSMTP_AUTH_TYPE
		{
			DB_NONE,
			DB_SSL,
			DB_TLS,
		}
		public enum GenSMTP_CLIENT_TYPE
		{
			DB_ACTIVE_CHECKING_CALLS,
		}
		/// <summary>
		/// The order sets each kind's number. The registry loops over 0 up to MAX, and STATE_TABLE
		/// and NOTIFICATION store table_type as an Int32. Inserting or reordering kinds therefore
		/// shifts those stored values.
		/// </summary>
		public enum GenTABLE_TYPE
		{
			//! Table PARAM
			PARAM,
			//! Table STATE_TABLE
			STATE_TABLE,
			//! Table USER
			USER,
			//! Table ROLE
			ROLE,
			//! Table COMPANY
			COMPANY,
			//! Table USER_CHANNEL_TYPE
			USER_CHANNEL_TYPE,
			//! Table USER_TRIGGER_TYPE
			USER_TRIGGER_TYPE,
			//! Table NOTIFICATION
			NOTIFICATION,
			//! Table LIFT
			LIFT,
			//! Table USER_LIFT
			USER_LIFT,
			//! Table LIFT_GROUP
			LIFT_GROUP,
			//! Table CONNECTION
			CONNECTION,
			//! Table TUNNEL
			TUNNEL,
			//! Table LINES_CFG
			LINES_CFG,
			//! Table LINES_STATE
			LINES_STATE,
			//! Table LINE_CFG
			LINE_CFG,
			//! Table LINE_STATE
			LINE_STATE,
			//! Table CHECKING_CALL_PROCESSOR
			CHECKING_CALL_PROCESSOR,
			//! Table CHECKING_CALL
			CHECKING_CALL,
			//! Table ALARM_CALL
			ALARM_CALL,
			//! Table FS_ROOT
			FS_ROOT,
			//! Table FS_STORAGE
			FS_STORAGE,
			//! Table PLAN
			PLAN,
			//! Table OUTGOING_CALL
			OUTGOING_CALL,
			//! Table LIFT_TEL_NUM
			LIFT_TEL_NUM,
			//! Table SCHEDULER
			SCHEDULER,
			//! Table TASK
			TASK,
			//! Table SMTP_CLIENT
			SMTP_CLIENT,
			//! Table LIFT_GROUP_USER
			LIFT_GROUP_USER,
			//! Table SHAFT
			SHAFT,
			//! Table CHECKING_CALL_LAST
			CHECKING_CALL_LAST,
			//! Table ALARM_CALL_LAST
			ALARM_CALL_LAST,
			//! Table LICENSE
			LICENSE,
			//! Table LIFT_GROUP_PLAN
			LIFT_GROUP_PLAN,
			//! Table REPORT
			REPORT,
			//! Table REPORT_EMAIL_DESTINATION
			REPORT_EMAIL_DESTINATION,
			//! Table REPORT_USER_DESTINATION
			REPORT_USER_DESTINATION,
			//! Table TASK_STATE
			TASK_STATE,
			//! Table ERROR_CALL
			ERROR_CALL,
			//! Table MAP
			MAP,
			//! Table TIME
			TIME,
			/// <summary>
			/// This is the loop bound used by the registry constructor and by Clear. New kinds must
			/// be added before it.
			/// </summary>
			MAX,
		}
		public enum GenTASK_TYPE
		{
			//! check and delete old checking call records
			DB_REMOVE_OLD_CHECKING_CALLS,
			//! check and delete old alarm call records
			DB_REMOVE_OLD_ALARM_CALLS,
			//! check lifts/users and create call records
			DB_ACTIVE_CHECKING_CALL,
			//! email report
			DB_REPORT,
			//! test smtp settings
			DB_TEST_SMTP,
			//! instance report - request by callback
			DB_INSTANT_REPORT,
			//! check and delete old error call records
			DB_REMOVE_OLD_ERROR_CALLS,
		}
		/// <summary>
		/// A new USER_TRIGGER_TYPE row starts with DB_BATTERY, member 0.
		/// </summary>
		public enum GenTRIGGER_TYPE
		{
			DB_BATTERY,
			DB_RESET,
		}
	}
}
