/*
 * Wraps a GroupIdItem for a filter list. The group name is read-only, while Show and ForeColor are
 * written straight through to the wrapped item and announced to bindings. The two commands only
 * forward to actions supplied by the caller, so the caller decides what refreshing does.
 */
using System;
using System.Windows;
using System.Windows.Media;

using AppLib;
using CentralViewModelLib.LnLogs;
using CentralModelLib.Model;

namespace CentralViewModelLib.LnLogs
{
    public class GroupIdItemViewModel : ViewModelBase
    {
        #region Field

        private  RelayCommand _refreshCommand;
        private RelayCommand _refreshColorCommand;

        private GroupIdItem _groupIdItem;

        #endregion

        #region Properties

        public RelayCommand RefreshCommand
        {
            get { return _refreshCommand; }            
        }
        public RelayCommand RefreshColorCommand
        {
            get { return _refreshColorCommand; }
        }

        #region Конструктор

        /// <summary>
        /// A null item or a null refresh action throws before any state is stored.
        /// </summary>
        public GroupIdItemViewModel(GroupIdItem groupIdItem, Action<object> refreshAction,
            Action<object> refreshColorAction)
        {
            if (groupIdItem == null)
                throw new ArgumentNullException("_groupIdItem");
            if (refreshAction == null)
                throw new ArgumentNullException("refreshAction");
            this._groupIdItem = groupIdItem;
            _refreshCommand = new RelayCommand(refreshAction, "Refresh");
            _refreshColorCommand = new RelayCommand(refreshColorAction, "RefreshColor");
        }
        #endregion

        #region  Раздел свойств для представления

        public string GroupIdProp { get { return _groupIdItem.Group; } }

        public bool ShowProp
        {
            get { return _groupIdItem.Show; }
            // The value is written into the wrapped GroupIdItem itself, and the notification is
            // raised even when the value is unchanged.
            set
            {
                _groupIdItem.Show = value;
                OnPropertyChanged("ShowProp");
            }
        }
        public Color ForeColorProp
        {
            get { return _groupIdItem.ForeColor; }
            set
            {
                _groupIdItem.ForeColor = value;
                OnPropertyChanged("ForeColorProp");
            }
        }
        #endregion

        #endregion
    }
}
