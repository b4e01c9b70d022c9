/*
 * Represents a lift group as a checkable import row. The row is enabled only when the group's
 * remaining license capacity can hold the number of lines being imported. For LIFT imports it
 * counts the repository lifts assigned to the group through the static EntityManagerProxy.Manager,
 * which must be set before IsEnabled is read. Other import types use the group's user list and
 * user license instead. IsChecked raises change notifications, while IsEnabled is recomputed on
 * each read and raises none.
 */
using model = serverModelLib.Model;
using AppLib;
using System;
using System.Linq;
using serverModelLib.Model;

namespace ServerViewModelLib
{
    public class ImportGroupItem : ViewModelBase
    {
        public ImportGroupItem(serverModelLib.Model.LIFT_GROUP group, ImportedType type, int numberOfLines)
        {
            Group = group;
            ImportedType = type;
            this.numberOfLines = numberOfLines;
        }

        private int numberOfLines;

        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged(nameof(IsChecked));
                }
            }
        }

        public bool IsEnabled
        {
            get
            {
                bool returnBool = false;
                if (ImportedType == ImportedType.LIFT)
                {
                    // Free slots must be positive and at least numberOfLines: with
                    // license_intercoms 10 and 7 assigned lifts, 3 lines enable the row, while 4
                    // lines disable it because 3 is less than 4.
                    if (Group.license_intercoms > EntityManagerProxy.Manager.GetRepository<model.LIFT>().Items.Count(x=>x.lift_group!=null && x.lift_group.Equals(Group)) &&
                       !(Group.license_intercoms - EntityManagerProxy.Manager.GetRepository<model.LIFT>().Items.Count(x => x.lift_group != null && x.lift_group.Equals(Group)) < numberOfLines))
                        returnBool = true;
                    else
                        returnBool = false;
                }
                else
                {
                    // Applies the same capacity rule to users: license_users 5 with 5 users leaves
                    // no slot, so the row is disabled even for zero lines.
                    if (Group.license_users > Group.users.Count &&
                        !(Group.license_users - Group.users.Count < numberOfLines))
                        returnBool = true;
                    else
                        returnBool = false;
                }
                return returnBool;
            }
        }

        public ImportedType ImportedType { get; set; }

        public model.LIFT_GROUP Group { get; set; }
    }
}
