/*
 * Keeps the condition values the map filters lifts by, together with a list of lift groups that
 * each carry a check flag which notifies its changes. Reset puts every condition back to "all
 * calls, no day limit, no outcome chosen" and unchecks every group, and the constructor relies on
 * it for the starting values. Equals and GetHashCode let a filter be compared with another, such
 * as one freshly built.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using serverModelLib.Model;

namespace ServerViewModelLib
{
    /// <summary>
    /// The global map's filter: lift groups and the checking-call and alarm-call conditions. Two
    /// filters are equal when their conditions and their checked groups agree, so a filter equals
    /// a new one while nothing is chosen.
    /// </summary>
    public class FilterFactory
    {
        public FilterFactory()
        {
            Groups = new ObservableCollection<FilterLiftGroup>();
            // Groups is still empty here, so this call only sets the condition values.
            Reset();
        }

        public ObservableCollection<FilterLiftGroup> Groups { get; private set; }

        public bool CheckCallAll { get; set; }
        public int CheckCallDays { get; set; }
        public bool CheckCallSucc { get; set; }
        public bool CheckCallUnSucc { get; set; }

        public bool AlarmCallAll { get; set; }
        public int AlarmCallDays { get; set; }
        public bool AlarmCallSucc { get; set; }
        public bool AlarmCallUnSucc { get; set; }

        public void Reset()
        {
            // Both kinds of call start as "all", with no day count and neither outcome flag
            // chosen.
            CheckCallAll = AlarmCallAll = true;
            CheckCallDays = AlarmCallDays = 0;
            CheckCallSucc = CheckCallUnSucc = AlarmCallSucc = AlarmCallUnSucc = false;
            foreach (var group in Groups)
                group.IsChecked = false;
        }

        /// <summary>
        /// Checked groups are compared in list order with FilterLiftGroupComparer, so the same
        /// groups checked in a different order do not count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as FilterFactory;
            return other != null
                && CheckCallAll == other.CheckCallAll && CheckCallDays == other.CheckCallDays
                && CheckCallSucc == other.CheckCallSucc && CheckCallUnSucc == other.CheckCallUnSucc
                && AlarmCallAll == other.AlarmCallAll && AlarmCallDays == other.AlarmCallDays
                && AlarmCallSucc == other.AlarmCallSucc && AlarmCallUnSucc == other.AlarmCallUnSucc
                && Groups.Where(x => x.IsChecked).SequenceEqual(other.Groups.Where(x => x.IsChecked), new FilterLiftGroupComparer());
        }

        public override int GetHashCode()
        {
            // Equal filters have equal day counts and the same number of checked groups, so they
            // always get the same hash; for example CheckCallDays 3, AlarmCallDays 1 and two
            // checked groups give 3 ^ 256 ^ 2 = 257.
            return CheckCallDays ^ (AlarmCallDays << 8) ^ Groups.Count(x => x.IsChecked);
        }
    }

    /// <summary>
    /// One lift group of the filter and whether it is chosen.
    /// </summary>
    public class FilterLiftGroup : INotifyPropertyChanged
    {
        private bool _isChecked;

        public FilterLiftGroup(LIFT_GROUP group)
        {
            Group = group;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public LIFT_GROUP Group { get; private set; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // PropertyChanged is raised only when the value really changes, and not when the
                // same value is set again.
                if (value != _isChecked)
                {
                    _isChecked = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
                }
            }
        }
    }
}
