/*
 * Pairs a lift group with a lift for a checkbox list: IsChecked starts true when the group is the
 * lift's current group, and IsEnabled queries the LIFT repository on every read.
 */
using AppLib;
using serverModelLib;
using serverModelLib.Model;
using System.Linq;

namespace ServerViewModelLib
{
    public class GroupsForIntercoms : ViewModelBase
    {
        private bool _isChecked;
        public GroupsForIntercoms(LIFT_GROUP group, Lift lift)
        {
            Group = group;
            if (lift != null)
            {
                Lift = lift.LiftEntity;
                if (group == lift.LiftGroupEntity)
                    IsChecked = true;
            }
        }
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public bool IsEnabled
        {
            // Counts the lifts in this group other than this one. With a license of 3, two other
            // lifts give true and three give false, so this lift's own membership never uses up a
            // slot.
            get { return Group.license_intercoms > EntityManagerProxy.Manager.GetRepository<LIFT>().Items.Count(x => x.lift_group != null && x.lift_group.Equals(Group) && x != Lift); }
        }

        public LIFT_GROUP Group { get; set; }
        public LIFT Lift { get; set; }
    }
}
