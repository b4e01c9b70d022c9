/*
 * Holds the user export options: the Basic, SIP and Lifts checkboxes each set or clear one bit of
 * ExportType, so ExportType combines whatever has been ticked.
 */
using AppLib;

namespace ServerViewModelLib
{
    public class UsersExportContextContent : ViewModelBase
    {
        private bool _SIPType;
        private bool _liftsType;
        /// <summary>
        /// Basic starts checked, and the constructor sets the Basic flag to match; SIP and Lifts
        /// start unchecked with their bits clear.
        /// </summary>
        private bool _basicType = true;

        public UsersExportContextContent()
        {
            ExportType |= UserExportType.Basic;
        }

        public UserExportType ExportType { get; set; }

        public bool BasicType
        {
            get { return _basicType; }
            set
            {
                _basicType = value;
                OnPropertyChanged("BasicType");
                if (value)
                    ExportType |= UserExportType.Basic;
                else
                    ExportType &= ~UserExportType.Basic;
            }
        }

        public bool SIPType
        {
            get { return _SIPType; }
            set
            {
                _SIPType = value;
                OnPropertyChanged("SIPType");
                // Each setter touches only its own bit: with Basic and Lifts ticked, ticking SIP
                // gives Basic|Sip|Lifts, and unticking it returns to Basic|Lifts.
                if (value)
                    ExportType |= UserExportType.Sip;
                else
                    ExportType &= ~UserExportType.Sip;
            }
        }

        public bool LiftsType
        {
            get { return _liftsType; }
            set
            {
                _liftsType = value;
                OnPropertyChanged("LiftsType");
                if (value)
                    ExportType |= UserExportType.Lifts;
                else
                    ExportType &= ~UserExportType.Lifts;
            }
        }

        public RelayCommand ExportCmd { get; set; }
    }
}
