/*
 * Builds the choices for picking which lift groups an import goes into: one ImportGroupItem for
 * each group of the logged-in user, plus a prompt label that depends on whether lifts or users are
 * being imported.
 */
using System.Collections.ObjectModel;
using serverModelLib.Model;
using SharedStrings;

namespace ServerViewModelLib
{
    public class ImportGroupsSelectionViewModel
    {
        #region Constructor
        public ImportGroupsSelectionViewModel(ImportedType type, int numberOfLines)
        {
            Groups = new ObservableCollection<ImportGroupItem>();

            foreach (LIFT_GROUP group in LoggedUser.User.LiftGroups)
            {
                // Each item gets the same import type and line count, passed through unchanged.
                Groups.Add(new ImportGroupItem(group, type, numberOfLines));
            }

            // Every type other than ImportedType.LIFT gets the users prompt.
            if (type == ImportedType.LIFT)
                Label = Resources.Server_GroupsForUserView_SelectGroupsLifts;
            else
                Label = Resources.Server_GroupsForUserView_SelectGroupsUsers;
        }
        #endregion

        #region Public Properties

        public ObservableCollection<ImportGroupItem> Groups { get; set; }

        public string Label { get; set; }
        #endregion
    }
}
