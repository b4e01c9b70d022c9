/*
 * Wraps a LevelItem for a filter list. It exposes the level name read-only and writes Show and
 * BackColor straight through to the item, raising a change notification on every assignment.
 * RefreshCommand only runs the action supplied by the caller.
 */
using System;
using System.Windows;
using System.Windows.Media;

using AppLib;
using CentralViewModelLib.LnLogs;
using CentralModelLib.Model;

namespace CentralViewModelLib.LnLogs
{
    public class LevelItemViewModel : ViewModelBase
    {
        #region Field

        private LevelItem _levelItem;
        private RelayCommand _refreshCommand;

        #endregion

        #region Properties

        #region Раздел свойств для представления

        public string LevelProp { get { return _levelItem.Level; } }

        public bool ShowProp
        {
            get { return _levelItem.Show; }
            set
            {
                _levelItem.Show = value;
                OnPropertyChanged("ShowProp");
            }
        }
        public Color BackColorProp
        {
            get { return _levelItem.BackColor; }
            // The colour is written to the LevelItem, not kept in this view model.
            set
            {
                _levelItem.BackColor = value;
                OnPropertyChanged("BackColorProp");
            }
        }
        #endregion

        #region Раздел команды

        public RelayCommand RefreshCommand
        {
            get { return _refreshCommand; }
        }

        #endregion

        #endregion

        #region Конструктор

        /// <summary>
        /// Both arguments are required; a null for either throws ArgumentNullException before the
        /// item is stored.
        /// </summary>
        public LevelItemViewModel(LevelItem levelItem, Action<object> refreshAction)
            : base()
        {
            if (levelItem == null)
                throw new ArgumentNullException("levelItem");
            if (refreshAction == null)
                throw new ArgumentNullException("refreshAction");
            this._levelItem = levelItem;
            _refreshCommand = new RelayCommand(refreshAction, "Refresh");
        }

        #endregion
    }

}
