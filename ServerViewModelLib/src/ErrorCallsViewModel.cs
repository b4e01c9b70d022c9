/*
 * ErrorCall wraps one ERROR_CALL entity as a table row. It turns the entity's property changes
 * into notifications for its display properties and derives a view state from the call's type,
 * state and solution time. ErrorCallsViewModel keeps an ObservableCollection of these rows in step
 * with the ERROR_CALL repository. It wraps the existing entities at construction, then adds or
 * removes rows as the repository's Items collection raises Add or Remove. Row commands either
 * navigate to the lift or solver through MenuNavigator, or send a SolveErrorRequest carrying the
 * entity through the default Messenger. Disposal detaches the repository handler and disposes
 * every row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using AppLib;
using GalaSoft.MvvmLight.Messaging;
using serverModelLib;
using serverModelLib.Model;
using SharedStrings;
using SharedStyles;
using pclibCS;
using System.Linq;

using System.Windows;
using NLog;
using static pclibCS.Generated.GeneratedTables;

namespace ServerViewModelLib
{
    using ViewStateEnum = ErrorCallViewStateEnum;

    /// <summary>
    /// Single error call in the table
    /// </summary>
    public class ErrorCall : ViewModelBase
    {
    #region private members

    /// <summary>
    /// Entity
    /// </summary>
    private ERROR_CALL _errorCallEntity;
    /// <summary>
    /// The three commands are built once per row in the constructor and handed out by the read-only
    /// properties below.
    /// </summary>
    private RelayCommand _navigateToIntercomsCmd;
    private RelayCommand _navigateToUsersCmd;
    private RelayCommand _solveCmd;

    #endregion

    #region construction
    public ErrorCall(ERROR_CALL errorCallEntity)
        {

        _errorCallEntity = errorCallEntity;
        // Entity changes are routed to UpdateProperty, which raises notifications under the
        // wrapper's property names.
        _errorCallEntity.PropertyChanged += _errorCallEntity_PropertyChanged;

        // The command parameter is cast to ErrorCall, so the binding must pass a row object. Any
        // other type throws InvalidCastException, and a null parameter fails when the navigate
        // method reads its Lift or Solver.
        _navigateToIntercomsCmd = new RelayCommand(p => NavigateToIntercoms((ErrorCall)p), "NavigateToIntercoms");
        _navigateToUsersCmd = new RelayCommand(p => NavigateToUsers((ErrorCall)p), "NavigateToUsers");
        _solveCmd = new RelayCommand(p =>
        {
            // Only Data is set and Vm stays null. The actual solving is left to whichever
            // recipient handles SolveErrorRequest on the default Messenger.
            Messenger.Default.Send<SolveErrorRequest>(new SolveErrorRequest()
            {
            Data = _errorCallEntity
            });
        }, "SolveErrorCall");
        }
    #endregion

    #region private methods

    /// <summary>
    /// Entity changed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _errorCallEntity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
    
        this.UpdateProperty(e.PropertyName);
        }

    /// <summary>
    /// Each check is independent and compares the incoming field name with the name that
    /// GetPropertyNameOf extracts from the lambda. A field with no matching check raises nothing.
    /// </summary>
    private void UpdateProperty(string propertyName)
        {
        if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _errorCallEntity.note)))
            {
            OnPropertyChanged("Note");
            }

        if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _errorCallEntity.lift)))
            {
            OnPropertyChanged("Lift");
            }

        if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _errorCallEntity.solver)))
            {
            OnPropertyChanged("Solver");
            }

        if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _errorCallEntity.time_stamp)))
            {
            OnPropertyChanged("TimeStamp");
            }

        if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _errorCallEntity.tel_num)))
            {
            OnPropertyChanged("TelNum");
            }

        if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _errorCallEntity.lift_id)))
            {
            OnPropertyChanged("LiftId");
            }

        if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _errorCallEntity.shaft_number)))
            {
            OnPropertyChanged("ShaftNumberConverted");
            }

        if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _errorCallEntity.audio_unit_position)))
            {
            OnPropertyChanged("AudioUnitPositionConverted");
            }

        // Type reads solution_time to tell new calls from solved ones, so Type is refreshed along
        // with SolutionTime.
        if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _errorCallEntity.solution_time)))
            {
            OnPropertyChanged("SolutionTime");
            OnPropertyChanged("Type");
            }

        // Type depends on the call state too, so it is refreshed with CallState.
        if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _errorCallEntity.call_state)))
            {
            OnPropertyChanged("CallState");
            OnPropertyChanged("Type");
            }
        }

    /// <summary>
    /// Does nothing when the row has no lift. Otherwise it opens the lifts menu positioned on that
    /// lift.
    /// </summary>
    private void NavigateToIntercoms(ErrorCall oc)
        {
        if (oc.Lift != null)
            {
            MenuNavigator.NavigateMenu(oc.Lift, MenuType.Lifts);
            }
        }

    /// <summary>
    /// Does nothing when no solver is set. Otherwise it opens the users menu on the solver.
    /// </summary>
    private void NavigateToUsers(ErrorCall oc)
        {
        if (oc.Solver != null)
            {
            MenuNavigator.NavigateMenu(oc.Solver, MenuType.Users);
            }
        }
    #endregion

    #region public properties

    /// <summary>
    /// ErrorCallsViewModel matches rows to removed repository entities through this reference.
    /// </summary>
    public ERROR_CALL ErrorCallEntity
        {
        get
            {
            return _errorCallEntity;
            }
        }

    /// <summary>
    /// Related lift
    /// </summary>
    public LIFT Lift
        {
        get
            {
            return _errorCallEntity.lift;
            }
        }

    /// <summary>
    /// Solver of problem
    /// </summary>
    public USER Solver
        {
        get
            {
            return _errorCallEntity.solver;
            }
        }

    /// <summary>
    /// Error note
    /// </summary>
    public string Note
        {
        get
            {
            // The stored note may be one of two resource keys, which are replaced with localized
            // text. Any other note, including null, is returned as stored.
            if (_errorCallEntity.note == "DB_ERROR_CALL_END")
              {
              return Resources.DB_ERROR_CALL_END;
              }
            
            if (_errorCallEntity.note == "DB_ERROR_CALL_SOLVED_BY_SERVER")
              {
              return Resources.DB_ERROR_CALL_SOLVED_BY_SERVER;
              }       

            return _errorCallEntity.note;            
            }
        set
            {
            // The setter raises no notification itself. "Note" is raised only if the entity
            // reports its note change through UpdateProperty.
            _errorCallEntity.note = value;
            }
        }

    /// <summary>
    /// Starttime date
    /// </summary>
    public DateTime TimeStamp 
        {
        get
            {
            return _errorCallEntity.time_stamp;
            }
        }

    /// <summary>
    /// Telephone number of the call
    /// </summary>
    public string TelNum
    {
      get
      {
        return _errorCallEntity.tel_num;
      }
    }

    /// <summary>
    /// Telephone number entity of the lift
    /// </summary>
    public LIFT_TEL_NUM TelNumEntity
    {
        get
        {
            // Both branches return the entity's lift_tel_num unchanged, null included.
            if (_errorCallEntity.lift_tel_num != null)
                {
                return _errorCallEntity.lift_tel_num;
                }
            return null;
        }
    }

    /// <summary>
    /// Lift identifier
    /// </summary>
    public string LiftId
        {
        get
            {
            return _errorCallEntity.lift_id;
            }
        }

    /// <summary>
    /// Problem solution date
    /// </summary>
    public DateTime SolutionTime
        {
        get
            {
            return _errorCallEntity.solution_time;
            }
        }

    /// <summary>
    /// Start or end type of call
    /// </summary>
    public string CallState
        {
        get
            {
            // Any call state other than DB_END or DB_START yields an empty string.
            if (_errorCallEntity.call_state == GenERROR_CALL_STATE.DB_END)
              {
              return Resources.ErrorCallsEnd;
              }
            if (_errorCallEntity.call_state == GenERROR_CALL_STATE.DB_START)
              {
              return Resources.ErrorCallsStart;
              }
            return "";
            }
        }

    /// <summary>
    /// View state of the call
    /// </summary>
    public ViewStateEnum Type
        {
        get 
            {
            // A rescue action maps to ErrorCallElOperateNew whatever its state. Otherwise DB_START
            // selects a start state per type. Any other state goes to solution_time: a value equal
            // to the fixed DateTime below selects the new state, and any other value selects the
            // solved state. For example, a DB_AUDIO_ERROR call in DB_END gives ErrorCallAudioNew
            // while solution_time equals that value, and ErrorCallAudioSolved once it holds
            // another time.
            if (_errorCallEntity.type == GenERROR_CALL_TYPE.DB_RESCUE_ACTION)
              {
              return ViewStateEnum.ErrorCallElOperateNew;
              }

            if (_errorCallEntity.call_state == GenERROR_CALL_STATE.DB_START)
              {
              
              switch (_errorCallEntity.type)
                {
                case GenERROR_CALL_TYPE.DB_AUDIO_ERROR:
                  {
                  return ViewStateEnum.ErrorCallAudioStart;
                  }
                case GenERROR_CALL_TYPE.DB_BATTERY_FAILURE:
                  {
                  return ViewStateEnum.ErrorCallLiftStart;
                  }
                case GenERROR_CALL_TYPE.DB_STUCKED_BUTTON:
                  {
                  return ViewStateEnum.ErrorCallButtonStuckStart;
                  }
                // A started call whose type has no start state of its own falls back to
                // ErrorCallButtonStuckNew, not to a start state.
                default:
                  {
                  return ViewStateEnum.ErrorCallButtonStuckNew;
                  }
                }              
              }
            else
              {
              // DateTime.Equals compares ticks only, so a stored value with the same clock time
              // but a different Kind still counts as a match.
              if (_errorCallEntity.solution_time.Equals(new DateTime(1970, 1, 1, 1, 0, 0)))
                {
                
                switch (_errorCallEntity.type)
                  {
                  case GenERROR_CALL_TYPE.DB_AUDIO_ERROR:
                    {
                    return ViewStateEnum.ErrorCallAudioNew;                    
                    }
                  case GenERROR_CALL_TYPE.DB_BATTERY_FAILURE:
                    {
                    return ViewStateEnum.ErrorCallLiftNew;                    
                    }
                  case GenERROR_CALL_TYPE.DB_STUCKED_BUTTON:
                    {
                    return ViewStateEnum.ErrorCallButtonStuckNew;
                    }
                  default:
                    {
                    return ViewStateEnum.ErrorCallButtonStuckNew;
                    }
                  }                
               }
              else
                {
                switch (_errorCallEntity.type)
                  {
                  case GenERROR_CALL_TYPE.DB_AUDIO_ERROR:
                    {
                    return ViewStateEnum.ErrorCallAudioSolved;
                    }
                  case GenERROR_CALL_TYPE.DB_BATTERY_FAILURE:
                    {
                    return ViewStateEnum.ErrorCallLiftSolved;
                    }
                  case GenERROR_CALL_TYPE.DB_STUCKED_BUTTON:
                    {
                    return ViewStateEnum.ErrorCallButtonStuckSolved;
                    }
                  default:
                    {
                    return ViewStateEnum.ErrorCallButtonStuckNew;
                    }
                  }
                 }
               }
            }
        }

    

    /// <summary>
    /// Hint text of the call type
    /// </summary>
    public string TypeHint
    {
        get
        {
        // Rescue actions and any type not listed share the rescue-end hint text.
        switch (_errorCallEntity.type)
          {
          case GenERROR_CALL_TYPE.DB_RESCUE_ACTION:
            {
            return Resources.NotificationType_SYS_RESCUE_END;
            }
          case GenERROR_CALL_TYPE.DB_AUDIO_ERROR:
            {
            return Resources.NotificationType_SYS_AUDIO_ERROR;
            }
          case GenERROR_CALL_TYPE.DB_BATTERY_FAILURE:
            {
            return Resources.NotificationType_SYS_BATTERY_REPLACE;
            }
          case GenERROR_CALL_TYPE.DB_STUCKED_BUTTON:
            {
            return Resources.NotificationType_SYS_BUTTON_STUCK;
            }
          default:
            {
            return Resources.NotificationType_SYS_RESCUE_END;
            }
          }
        }
    }

    /// <summary>
    /// Shaft number as text
    /// </summary>
    public string ShaftNumberConverted
    {
      get
      {
        // Shaft number 0 or above is shown as its digits, and a negative number as the localized
        // unknown text. For example, 3 gives "3" and -1 gives DB_UNKNOWN.
        if (_errorCallEntity.shaft_number >= 0)
          {
          return _errorCallEntity.shaft_number.ToString();
          }
        else
          {
          return Resources.DB_UNKNOWN;
          }        
      }
    }

    /// <summary>
    /// Localized audio unit position
    /// </summary>
    public string AudioUnitPositionConverted
    {
      get
      {
        // shaft_number decides whether a position is shown. When it is 0 or more, the text of
        // audio_unit_position.ToString() is the key looked up in the localization resources.
        if (_errorCallEntity.shaft_number >= 0)
        {
          return LocalizationResourceManager.Manager.GetString(_errorCallEntity.audio_unit_position.ToString());
        }
        else
        {
          return Resources.DB_UNKNOWN;
        }          
      }
    }

    /// <summary>
    /// Navigates to the lift
    /// </summary>
    public RelayCommand NavigateToIntercomsCmd
        {
        get
            {
            return _navigateToIntercomsCmd;
            }
        }

    /// <summary>
    /// Navigates to the solver
    /// </summary>
    public RelayCommand NavigateToUsersCmd
        {
        get
            {
            return _navigateToUsersCmd;
            }
        }

    /// <summary>
    /// Requests solving of the call
    /// </summary>
    public RelayCommand SolveCmd
        {
        get
            {
            return _solveCmd;
            }
        }
    #endregion
    }

    /// <summary>
    /// Error calls view model
    /// </summary>
    public class ErrorCallsViewModel : ViewModelBase
    {
        #region private members

        /// <summary>
        /// ERROR_CALL entity repo
        /// </summary>
        private IEntityRepository<ERROR_CALL> _errorCallRepo;

        /// <summary>
        /// Collection of all error calls
        /// </summary>
        private ObservableCollection<ErrorCall> _calls;

        #endregion

        #region public properties

        /// <summary>
        /// Collection of all error calls
        /// </summary>
        public ObservableCollection<ErrorCall> Calls
        {
            get
            {
                return _calls;
            }
        }

        #endregion

        #region construction

        /// <summary>
        /// Initializes a new instance of the ErrorCallsViewModel class.
        /// </summary>
        public ErrorCallsViewModel()
        {
            // _calls is created before the manager check, so Calls is an empty collection rather
            // than null when no entity manager exists.
            _calls = new ObservableCollection<ErrorCall>();

            if (EntityManagerProxy.Manager != null)
                {
                _errorCallRepo = EntityManagerProxy.Manager.GetRepository<ERROR_CALL>();
                // Repository events
                _errorCallRepo.Items.CollectionChanged += ErrorCallRepoItems_CollectionChanged;
            
                // The handler is attached before the initial fill. The count check only skips an
                // empty loop.
                if (_errorCallRepo.Items.Count > 0)
                    {
                    FillTable();
                    }
                }
        }

        #endregion

        #region OnDispose

        /// <summary>
        /// on dispose
        /// </summary>
        protected override void OnDispose()
        {
            // Each row is disposed, and the repository subscription of this view model is removed.
            base.OnDispose();
            // _errorCallRepo stays null when the constructor found no entity manager, hence the
            // check.
            if (_errorCallRepo != null)
                _errorCallRepo.Items.CollectionChanged -= ErrorCallRepoItems_CollectionChanged;

            if (_calls != null)
            {
                // The rows stay in _calls after this loop; each one only has Dispose called on it.
                foreach (ErrorCall c in _calls)
                {
                    c.Dispose();
                }
            }
        }

        #endregion

        #region private methods

        private void FillTable()
        {
            // Every repository entity gets a new row, in repository order. Nothing checks for
            // existing rows, so a second call would duplicate them.
            foreach (ERROR_CALL call in _errorCallRepo.Items)
                {
                _calls.Add(new ErrorCall(call));
                }
        }

        /// <summary>
        /// Collection changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ErrorCallRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled. Replace, Move and Reset leave _calls as it is.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (ERROR_CALL entity in e.NewItems)
                {
                    _calls.Add(new ErrorCall(entity));
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (ERROR_CALL call in e.OldItems)
                {
                    // Rows are found through the entity's Equals. SingleOrDefault throws
                    // InvalidOperationException if two rows wrap equal entities. An entity with no
                    // row is skipped.
                    ErrorCall viewModel = _calls.SingleOrDefault(x => x.ErrorCallEntity.Equals(call));
                    if (viewModel != null)
                    {                        
                        _calls.Remove(viewModel);
                    }
                }
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Passes the given rows to LiftDetailViewModel.ExportErrorCalls with null as the second
        /// argument, so the caller decides which rows are exported.
        /// </summary>
        public void Export(IEnumerable<ErrorCall> sourceData)
        {
            LiftDetailViewModel.ExportErrorCalls(sourceData, null);
        }

        #endregion

    }
}
