/*
 * Wraps one generated SCHEDULER row as an observable entity. It holds a scheduler type enum, a
 * many-to-one TASK reference, three run timestamps, a run count, six int fields named minutes
 * through years, 32 numbered day columns and 12 month columns. Every property except task reads
 * straight from the row; task comes from a private field tagged ManyToOne. Every setter does
 * nothing on a read-only entity, and otherwise updates the column and raises PropertyChanged.
 * Timestamps are stored as uint seconds since the Unix epoch in UTC and returned in local time.
 * Nothing in this class computes one field from another.
 */
using System;
using pclibCS.Database.Model;
using pclibCS.Generated;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib.Model
{
	public class SCHEDULER : EntityBase<GenDbSCHEDULER, SCHEDULER>
	{
		//type
		public pclibCS.Generated.GeneratedTables.GenSCHEDULER_TYPE type
		{
			// type is a generated enum column, written as given.
			get { return _row.type;}
			set { if (IsReadOnly) return; UpdateColumn("type", value); OnPropertyChanged("type"); }
		}
		//task
		[ManyToOne("task", FetchType = FetchType.EAGER)]
		TASK _task = null;
		//next_run
		public DateTime next_run
		{
			// A stored 1800 reads as 00:30 UTC on 1 Jan 1970, converted to local time. A value
			// with Kind Unspecified passed to the setter is treated as local before it is
			// converted to UTC.
			get { return new DateTime(1970, 1, 1).AddSeconds(_row.next_run).ToLocalTime();}
			set { if (IsReadOnly) return; UpdateColumn("next_run", (uint)(value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds); OnPropertyChanged("next_run"); }
		}
		//first_run
		public DateTime first_run
		{
			// first_run uses the same conversion, so like the other timestamps it round-trips only
			// to whole seconds.
			get { return new DateTime(1970, 1, 1).AddSeconds(_row.first_run).ToLocalTime();}
			set { if (IsReadOnly) return; UpdateColumn("first_run", (uint)(value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds); OnPropertyChanged("first_run"); }
		}
		//last_run
		public DateTime last_run
		{
			// last_run is stored independently; setting it does not touch ran or next_run.
			get { return new DateTime(1970, 1, 1).AddSeconds(_row.last_run).ToLocalTime();}
			set { if (IsReadOnly) return; UpdateColumn("last_run", (uint)(value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds); OnPropertyChanged("last_run"); }
		}
		//ran
		public int ran
		{
			// ran is a plain int column; nothing in this class changes it when the run timestamps
			// change.
			get { return _row.ran;}
			set { if (IsReadOnly) return; UpdateColumn("ran", value); OnPropertyChanged("ran"); }
		}
		//minutes
		public int minutes
		{
			// minutes through years are independent int columns with no range checks here. For
			// example, minutes = 90 is stored as 90, not carried into hours.
			get { return _row.minutes;}
			set { if (IsReadOnly) return; UpdateColumn("minutes", value); OnPropertyChanged("minutes"); }
		}
		//hours
		public int hours
		{
			// hours, like the other count fields, is neither validated nor normalised here.
			get { return _row.hours;}
			set { if (IsReadOnly) return; UpdateColumn("hours", value); OnPropertyChanged("hours"); }
		}
		//days
		public int days
		{
			// days is a single int column, separate from the numbered day1 to day32 columns below.
			get { return _row.days;}
			set { if (IsReadOnly) return; UpdateColumn("days", value); OnPropertyChanged("days"); }
		}
		//weeks
		public int weeks
		{
			// weeks is written as given; no other field is derived from it here.
			get { return _row.weeks;}
			set { if (IsReadOnly) return; UpdateColumn("weeks", value); OnPropertyChanged("weeks"); }
		}
		//months
		public int months
		{
			get { return _row.months;}
			set { if (IsReadOnly) return; UpdateColumn("months", value); OnPropertyChanged("months"); }
		}
		//years
		public int years
		{
			get { return _row.years;}
			set { if (IsReadOnly) return; UpdateColumn("years", value); OnPropertyChanged("years"); }
		}
		//day1
		public int day1
		{
			// day1 to day32 are 32 separate int columns, each with its own setter, so changing
			// several of them raises one PropertyChanged per column.
			get { return _row.day1;}
			set { if (IsReadOnly) return; UpdateColumn("day1", value); OnPropertyChanged("day1"); }
		}
		//day2
		public int day2
		{
			get { return _row.day2;}
			set { if (IsReadOnly) return; UpdateColumn("day2", value); OnPropertyChanged("day2"); }
		}
		//day3
		public int day3
		{
			get { return _row.day3;}
			set { if (IsReadOnly) return; UpdateColumn("day3", value); OnPropertyChanged("day3"); }
		}
		//day4
		public int day4
		{
			get { return _row.day4;}
			set { if (IsReadOnly) return; UpdateColumn("day4", value); OnPropertyChanged("day4"); }
		}
		//day5
		public int day5
		{
			get { return _row.day5;}
			set { if (IsReadOnly) return; UpdateColumn("day5", value); OnPropertyChanged("day5"); }
		}
		//day6
		public int day6
		{
			get { return _row.day6;}
			set { if (IsReadOnly) return; UpdateColumn("day6", value); OnPropertyChanged("day6"); }
		}
		//day7
		public int day7
		{
			get { return _row.day7;}
			set { if (IsReadOnly) return; UpdateColumn("day7", value); OnPropertyChanged("day7"); }
		}
		//day8
		public int day8
		{
			get { return _row.day8;}
			set { if (IsReadOnly) return; UpdateColumn("day8", value); OnPropertyChanged("day8"); }
		}
		//day9
		public int day9
		{
			get { return _row.day9;}
			set { if (IsReadOnly) return; UpdateColumn("day9", value); OnPropertyChanged("day9"); }
		}
		//day10
		public int day10
		{
			get { return _row.day10;}
			set { if (IsReadOnly) return; UpdateColumn("day10", value); OnPropertyChanged("day10"); }
		}
		//day11
		public int day11
		{
			get { return _row.day11;}
			set { if (IsReadOnly) return; UpdateColumn("day11", value); OnPropertyChanged("day11"); }
		}
		//day12
		public int day12
		{
			get { return _row.day12;}
			set { if (IsReadOnly) return; UpdateColumn("day12", value); OnPropertyChanged("day12"); }
		}
		//day13
		public int day13
		{
			get { return _row.day13;}
			set { if (IsReadOnly) return; UpdateColumn("day13", value); OnPropertyChanged("day13"); }
		}
		//day14
		public int day14
		{
			get { return _row.day14;}
			set { if (IsReadOnly) return; UpdateColumn("day14", value); OnPropertyChanged("day14"); }
		}
		//day15
		public int day15
		{
			get { return _row.day15;}
			set { if (IsReadOnly) return; UpdateColumn("day15", value); OnPropertyChanged("day15"); }
		}
		//day16
		public int day16
		{
			get { return _row.day16;}
			set { if (IsReadOnly) return; UpdateColumn("day16", value); OnPropertyChanged("day16"); }
		}
		//day17
		public int day17
		{
			get { return _row.day17;}
			set { if (IsReadOnly) return; UpdateColumn("day17", value); OnPropertyChanged("day17"); }
		}
		//day18
		public int day18
		{
			get { return _row.day18;}
			set { if (IsReadOnly) return; UpdateColumn("day18", value); OnPropertyChanged("day18"); }
		}
		//day19
		public int day19
		{
			get { return _row.day19;}
			set { if (IsReadOnly) return; UpdateColumn("day19", value); OnPropertyChanged("day19"); }
		}
		//day20
		public int day20
		{
			get { return _row.day20;}
			set { if (IsReadOnly) return; UpdateColumn("day20", value); OnPropertyChanged("day20"); }
		}
		//day21
		public int day21
		{
			get { return _row.day21;}
			set { if (IsReadOnly) return; UpdateColumn("day21", value); OnPropertyChanged("day21"); }
		}
		//day22
		public int day22
		{
			get { return _row.day22;}
			set { if (IsReadOnly) return; UpdateColumn("day22", value); OnPropertyChanged("day22"); }
		}
		//day23
		public int day23
		{
			get { return _row.day23;}
			set { if (IsReadOnly) return; UpdateColumn("day23", value); OnPropertyChanged("day23"); }
		}
		//day24
		public int day24
		{
			get { return _row.day24;}
			set { if (IsReadOnly) return; UpdateColumn("day24", value); OnPropertyChanged("day24"); }
		}
		//day25
		public int day25
		{
			get { return _row.day25;}
			set { if (IsReadOnly) return; UpdateColumn("day25", value); OnPropertyChanged("day25"); }
		}
		//day26
		public int day26
		{
			get { return _row.day26;}
			set { if (IsReadOnly) return; UpdateColumn("day26", value); OnPropertyChanged("day26"); }
		}
		//day27
		public int day27
		{
			get { return _row.day27;}
			set { if (IsReadOnly) return; UpdateColumn("day27", value); OnPropertyChanged("day27"); }
		}
		//day28
		public int day28
		{
			get { return _row.day28;}
			set { if (IsReadOnly) return; UpdateColumn("day28", value); OnPropertyChanged("day28"); }
		}
		//day29
		public int day29
		{
			get { return _row.day29;}
			set { if (IsReadOnly) return; UpdateColumn("day29", value); OnPropertyChanged("day29"); }
		}
		//day30
		public int day30
		{
			get { return _row.day30;}
			set { if (IsReadOnly) return; UpdateColumn("day30", value); OnPropertyChanged("day30"); }
		}
		//day31
		public int day31
		{
			get { return _row.day31;}
			set { if (IsReadOnly) return; UpdateColumn("day31", value); OnPropertyChanged("day31"); }
		}
		//day32
		public int day32
		{
			// day32 is handled exactly like the others; no check here ties any numbered day column
			// to a calendar date.
			get { return _row.day32;}
			set { if (IsReadOnly) return; UpdateColumn("day32", value); OnPropertyChanged("day32"); }
		}
		//january
		public int january
		{
			// january to december are 12 separate int columns, independent of both the day columns
			// and the months count above.
			get { return _row.january;}
			set { if (IsReadOnly) return; UpdateColumn("january", value); OnPropertyChanged("january"); }
		}
		//february
		public int february
		{
			get { return _row.february;}
			set { if (IsReadOnly) return; UpdateColumn("february", value); OnPropertyChanged("february"); }
		}
		//march
		public int march
		{
			get { return _row.march;}
			set { if (IsReadOnly) return; UpdateColumn("march", value); OnPropertyChanged("march"); }
		}
		//april
		public int april
		{
			get { return _row.april;}
			set { if (IsReadOnly) return; UpdateColumn("april", value); OnPropertyChanged("april"); }
		}
		//may
		public int may
		{
			get { return _row.may;}
			set { if (IsReadOnly) return; UpdateColumn("may", value); OnPropertyChanged("may"); }
		}
		//june
		public int june
		{
			get { return _row.june;}
			set { if (IsReadOnly) return; UpdateColumn("june", value); OnPropertyChanged("june"); }
		}
		//july
		public int july
		{
			get { return _row.july;}
			set { if (IsReadOnly) return; UpdateColumn("july", value); OnPropertyChanged("july"); }
		}
		//august
		public int august
		{
			get { return _row.august;}
			set { if (IsReadOnly) return; UpdateColumn("august", value); OnPropertyChanged("august"); }
		}
		//september
		public int september
		{
			get { return _row.september;}
			set { if (IsReadOnly) return; UpdateColumn("september", value); OnPropertyChanged("september"); }
		}
		//october
		public int october
		{
			get { return _row.october;}
			set { if (IsReadOnly) return; UpdateColumn("october", value); OnPropertyChanged("october"); }
		}
		//november
		public int november
		{
			get { return _row.november;}
			set { if (IsReadOnly) return; UpdateColumn("november", value); OnPropertyChanged("november"); }
		}
		//december
		public int december
		{
			get { return _row.december;}
			// december is the last of the month columns; each month setter notifies only its own
			// property name.
			set { if (IsReadOnly) return; UpdateColumn("december", value); OnPropertyChanged("december"); }
		}
		//task
		public TASK task
		{
			// task is declared with its backing field near the top of the class, but its property
			// sits here. The getter calls CheckLazy with "_task", and the setter assigns the field
			// before UpdateColumn.
			get { CheckLazy("_task"); return _task; }
			set { if (IsReadOnly) return; _task = value;  UpdateColumn("_task", value); OnPropertyChanged("task"); }
		}

		#region EntityBase Requirements

		/// <summary>
		/// Names the generated row class this entity wraps.
		/// </summary>
		public static Type RowType = typeof(GenDbSCHEDULER);
		
		/// <summary>
		/// A new schedule gets no defaults, so every int column starts at whatever the new row
		/// holds.
		/// </summary>
		internal SCHEDULER(ServerModel model, ModelMapper mapper) : base(model, mapper)
		{
			setDefaultValues();
			bindEvents();
		}

		/// <summary>
		/// Wraps an existing row and leaves every stored value as loaded.
		/// </summary>
		internal SCHEDULER(ServerModel model, ModelMapper mapper, GenDbSCHEDULER row) : base(model, mapper, row)
		{
			bindEvents();
		}
		
		private void setDefaultValues()
		{
		}
		
		#endregion
		
	}
}
