/*
 * Holds the lift export options: each checkbox property sets or clears one bit of ExportType, so
 * ExportType gathers the choices made through the checkboxes.
 */
using AppLib;

namespace ServerViewModelLib
{
    public class LiftsExportContextContent : ViewModelBase
    {
        private bool _usersType;
        /// <summary>
        /// Basic starts checked, and the constructor sets the matching Basic bit so that flag and
        /// checkbox agree from the start.
        /// </summary>
        private bool _basicType = true;

        public LiftsExportContextContent()
        {
            ExportType |= LiftExportType.Basic;
        }

        public LiftExportType ExportType { get; set; }

        public bool BasicType
        {
            get { return _basicType; }
            set
            {
                _basicType = value;
                OnPropertyChanged("BasicType");
                // Only this bit changes: with Basic|Users set, unchecking Users leaves Basic.
                // ExportType raises no change notification of its own.
                if (value)
                    ExportType |= LiftExportType.Basic;
                else
                    ExportType &= ~LiftExportType.Basic;
            }
        }

        public bool UsersType
        {
            get { return _usersType; }
            set
            {
                _usersType = value;
                OnPropertyChanged("UsersType");
                if (value)
                    ExportType |= LiftExportType.Users;
                else
                    ExportType &= ~LiftExportType.Users;
            }
        }

        public RelayCommand ExportCmd { get; set; }
    }
}
