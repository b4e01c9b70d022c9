/*
 * Mirrors the LIFT repository into Lift wrappers and exposes them through a filtered collection
 * view. The view's filter checks geocode, user access, lift group, recent checking and alarm call
 * outcomes and a name search text. Repository changes update the wrapper list. Geocode changes,
 * the search text, the Refresh command and the first read of IsFilterSet each refresh the view.
 * Every time the view changes, the map item collection is brought into line with it by a set
 * difference, so existing map items are kept. Selecting a lift hides the other map items at the
 * same location and raises LiftSelectionChanged with the geocode.
 */
using AppLib;
using CentralModelLib;
using serverModelLib;
using serverModelLib.Model;
using SharedStrings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace ServerViewModelLib
{
	public class GlobalMapViewModel : ViewModelBase
	{
		#region fields

		/// <summary>
		/// Stays null when EntityManagerProxy.Manager is null at construction, so no repository
		/// events are handled and the lift list stays empty.
		/// </summary>
		private IEntityRepository<LIFT> _liftsRepo;
		/// <summary>
		/// Holds at most one wrapper per LIFT entity, because the lookups below use
		/// SingleOrDefault.
		/// </summary>
		private ObservableCollection<Lift> _lifts;
		/// <summary>
		/// Never set directly from outside; FilterLiftsOnMap adds and removes items so it matches
		/// the filtered view.
		/// </summary>
		private ObservableCollection<LiftMapItem> _liftsOnMap;
		private RelayCommand _refreshCmd;
		private ICollectionView _filteredLifts;
		private Lift _selectedLift;
		private string _filterString;

        /// <summary>
        /// Receives the geocode of the lift just selected, after visibility flags at that location
        /// are updated.
        /// </summary>
        public event Action<string> LiftSelectionChanged;
		
		#endregion

		#region construstor

		public GlobalMapViewModel()
		{
			_lifts = new ObservableCollection<Lift>();
			if (EntityManagerProxy.Manager != null)
			{
				_liftsRepo = EntityManagerProxy.Manager.GetRepository<LIFT>();
				_liftsRepo.Items.CollectionChanged += LiftsRepoItems_CollectionChanged;
				// Lifts loaded before this view model are wrapped as if just added.
				LiftsRepoItems_CollectionChanged(_liftsRepo.Items, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, _liftsRepo.Items.ToList()));
			}

			_liftsOnMap = new ObservableCollection<LiftMapItem>();

			_refreshCmd = new RelayCommand((p) =>
				{
					RefereshLifts();
				});

			// The view is built after seeding _lifts and after _liftsOnMap exists, because its
			// CollectionChanged handler reads both. Assigning the Filter last refreshes the view
			// through that handler.
			_filteredLifts = new ListCollectionView(_lifts);
			_filteredLifts.CollectionChanged += _liftsForLiveMap_CollectionChanged;
			_filteredLifts.Filter = LiftsFilterForLiveMap;
		}

		#endregion

		#region overrided methods

		/// <summary>
		/// Detaches every handler attached above and disposes the wrappers this view model created
		/// or subscribed to.
		/// </summary>
		protected override void OnDispose()
		{
			base.OnDispose();

			if (_liftsRepo != null)
			{
				_liftsRepo.Items.CollectionChanged -= LiftsRepoItems_CollectionChanged;
			}
			if (_filteredLifts != null)
			{
				_filteredLifts.CollectionChanged -= _liftsForLiveMap_CollectionChanged;
			}
			if (_lifts != null)
			{
				foreach (var item in _lifts)
				{
					item.PropertyChanged -= Lift_PropertyChanged;
					item.Dispose();
				}
			}
		}

		#endregion

		#region methods

		private void _liftsForLiveMap_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			FilterLiftsOnMap();
		}

		/// <summary>
		/// Diffs the view against the map by lift: if the view holds A and B and the map holds B
		/// and C, C's item is removed, A gets a new item and B's item stays.
		/// </summary>
		private void FilterLiftsOnMap()
		{
			var allInList = new List<Lift>(_filteredLifts.Cast<Lift>());
			var allmap = new List<Lift>(_liftsOnMap.Select(x => x.Lift));
			var addToMap = allInList.Except(allmap, new LiftComparer());
			var removeFromMap = allmap.Except(allInList, new LiftComparer());
			var mm = new List<LiftMapItem>(_liftsOnMap.Join(removeFromMap, x => x.Lift.LiftEntity, y => y.LiftEntity, (x, y) => x));
			foreach (var item in mm)
			{
				_liftsOnMap.Remove(item);
			}
			foreach (var item in addToMap)
			{
				_liftsOnMap.Add(new LiftMapItem(item));
			}
		}
	
		/// <summary>
		/// Cheap checks run first. Until Filter is assigned, for example by reading IsFilterSet,
		/// every lift is rejected.
		/// </summary>
		private bool LiftsFilterForLiveMap(object item)
		{
			var lift = item as Lift;
			if (lift == null) { return false; }
			if (string.IsNullOrEmpty(lift.Geocode)) { return false; }
			if (Filter == null) { return false; }

			// Users with lift groups see only their own lifts. Users without groups see all lifts
			// only if they have the LiftManagement right.
			if (LoggedUser.User.LiftGroups.Count > 0 && !LoggedUser.User.Lifts.Any(x => x.Equals(lift.LiftEntity)))
				return false;
			else if (LoggedUser.User.LiftGroups.Count <= 0 && !LoggedUser.User.Rights.LiftManagement && !LoggedUser.User.Lifts.Any(x => x.Equals(lift.LiftEntity)))
				return false;

			// The group filter applies only when at least one group is checked.
			if (Filter.Groups.Any(x => x.IsChecked) && !Filter.Groups.Any(x => x.IsChecked && x.Group.Equals(lift.LiftGroupEntity)))
				return false;

			// Skipped only when CheckCallAll is set and no day limit is given. Otherwise the lift
			// passes only if some remaining call has its telephone number. For example,
			// CheckCallDays 7 keeps calls from the last seven days.
			if (!Filter.CheckCallAll || Filter.CheckCallDays != 0)
			{
				//Ellenorzo hivas
				IEnumerable<CHECKING_CALL_LAST> checkingCalls = EntityManagerProxy.Manager.GetRepository<CHECKING_CALL_LAST>().Items;

				if (Filter.CheckCallSucc)
				{
					checkingCalls = checkingCalls.AsParallel().Where(x => x.result == 1);
				}
				if (Filter.CheckCallUnSucc)
				{
					checkingCalls = checkingCalls.AsParallel().Where(x => x.result == 0);
				}
				if (Filter.CheckCallDays != 0)
				{
					checkingCalls = checkingCalls.AsParallel().Where(x => x.time_stamp >= (DateTime.Now.AddDays(-Filter.CheckCallDays)));
				}

				if (!checkingCalls.AsParallel().Any(x => x.tel_num == lift.TelNum.TelNum))
				{
					return false;
				}
			}

			// Same scheme for alarm calls, where success means the call state is not DB_MISSED.
			if (!Filter.AlarmCallAll || Filter.AlarmCallDays != 0)
			{
				//Riaszto hivas
				IEnumerable<ALARM_CALL_LAST> alarmCalls = EntityManagerProxy.Manager.GetRepository<ALARM_CALL_LAST>().Items;

				if (Filter.AlarmCallSucc)
				{
					alarmCalls = alarmCalls.AsParallel().Where(x => x.call_state != pclibCS.Generated.GeneratedTables.GenALARM_CALL_STATE.DB_MISSED);
				}
				if (Filter.AlarmCallUnSucc)
				{
					alarmCalls = alarmCalls.AsParallel().Where(x => x.call_state == pclibCS.Generated.GeneratedTables.GenALARM_CALL_STATE.DB_MISSED);
				}
				if (Filter.AlarmCallDays != 0)
				{
					alarmCalls = alarmCalls.AsParallel().Where(x => x.time_stamp >= (DateTime.Now.AddDays(-Filter.AlarmCallDays)));
				}
				if (!alarmCalls.AsParallel().Any(x => x.tel_num == lift.TelNum.TelNum))
				{
					return false;
				}
			}

			if (!string.IsNullOrEmpty(_filterString) && lift.Name.IndexOf(_filterString, StringComparison.InvariantCultureIgnoreCase) == -1)
				return false;

			return true;
		}

		/// <summary>
		/// Only Add and Remove are handled; other actions leave _lifts unchanged. If an added
		/// entity already has a wrapper, only the handler is attached again.
		/// </summary>
		private void LiftsRepoItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
			{
				foreach (LIFT item in e.NewItems)
				{
					var lift = _lifts.AsParallel().SingleOrDefault(x => x.LiftEntity.Equals(item));
					if (lift == null)
					{
						var zm = new Lift(item);
						zm.PropertyChanged += Lift_PropertyChanged;
						_lifts.Add(zm);
					}
					else
					{
						lift.PropertyChanged += Lift_PropertyChanged;
					}
				}
			}
			else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
			{
				foreach (LIFT item in e.OldItems)
				{
					var lift = _lifts.AsParallel().SingleOrDefault(x => x.LiftEntity.Equals(item));
					if (lift != null)
					{
						lift.PropertyChanged -= Lift_PropertyChanged;
						_lifts.Remove(lift);
					}
				}
			}
		}

		/// <summary>
		/// Only Geocode changes refresh the view, since a lift without a geocode is filtered out.
		/// </summary>
		private void Lift_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == PropertyNameToString.GetPropertyNameOf<string>(() => ((Lift)sender).Geocode))
			{
				_filteredLifts.Refresh();
			}
		}

		/// <summary>
		/// Does nothing without a subscriber, a lift or a geocode. Among map items sharing the
		/// geocode, only the chosen lift stays visible.
		/// </summary>
		public void SetTopMostLift(Lift lift)
		{
            if (LiftSelectionChanged != null && lift != null && !string.IsNullOrEmpty(lift.Geocode))
            {
                var liftsOnLocation = _liftsOnMap.AsParallel().Where(x => x.Location == lift.Geocode);
                foreach (var item in liftsOnLocation)
                {
                    if (item.Lift.LiftEntity.Equals(lift.LiftEntity))
                    {
                        item.Lift.GlobalMapVisibility = true;
                    }
                    else
                    {
                        item.Lift.GlobalMapVisibility = false;
                    }
                }

                LiftSelectionChanged(lift.Geocode);
            }
		}

		public void RefereshLifts()
		{
			_filteredLifts.Refresh();
			UpdateCheckingCalls();
		}

		/// <summary>
		/// Updates only lifts currently on the map, with the busy indicator forced on for the
		/// duration.
		/// </summary>
		private void UpdateCheckingCalls()
		{
			IsBusyWindow.IsBusyForced = true;
			foreach (var item in _liftsOnMap)
			{
				item.Lift.UpdateLastCheckingCall();
			}
			IsBusyWindow.IsBusyForced = false;
		}

        /// <summary>
        /// Callers raise this after editing Filter in place, since Filter changes raise no
        /// notification here.
        /// </summary>
        public void UpdateIsFilterSet()
        {
            OnPropertyChanged("IsFilterSet");
        }

		#endregion

		#region properties

		public RelayCommand RefreshCmd
		{
			get { return _refreshCmd; }
		}

		public ICollectionView FilteredLifts
		{
			get { return _filteredLifts; }
		}

        public ObservableCollection<LiftMapItem> LiftsOnMap
        {
            get { return _liftsOnMap; }
        }

		public string FilterString
		{
			get { return _filterString; }
			set
			{
				_filterString = value;
				_filteredLifts.Refresh();
			}
		}

		public Lift SelectedLift
		{
			get { return _selectedLift; }
			// Visibility is updated and the event raised before the SelectedLift notification.
			set
			{
				if (value != _selectedLift)
				{
					_selectedLift = value;
                    SetTopMostLift(value);
					OnPropertyChanged("SelectedLift");
				}
			}
		}

		public FilterFactory Filter { get; set; }

        public bool IsFilterSet
        {
            // The first read creates a default filter and refreshes the view. The getter returns
            // true when Filter differs from a fresh default, as decided by FilterFactory.Equals.
            get
            {
                if (Filter == null) 
                {
                    Filter = new FilterFactory();
                    _filteredLifts.Refresh();
                }

                var nemJo = !Filter.Equals(new FilterFactory());
                
                return nemJo;
            }
        }

		#endregion
	}
}
