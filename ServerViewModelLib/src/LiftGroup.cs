/*
 * Wraps a LIFT_GROUP entity so it can be shown and edited as a node in a tree. Getters read
 * straight from the entity. Setters write to it and raise PropertyChanged only when the value
 * actually differs. Changes made on the entity itself are passed through UpdateProperty, which
 * maps entity member names to this class's property names. Setting Parent keeps the entity's
 * lift_group link in step with the tree, and Path is built by walking up the parents. The
 * checking-call response type is stored on the entity as a name and is resolved against the
 * CHECKING_CALL_PROCESSOR items loaded when the object is constructed.
 */
using AppLib;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
using serverModelLib.Model;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace ServerViewModelLib
{
	public class LiftGroup : EntityViewModelBase, IHierarchicalItem, IBaseItem, INotifyPropertyChanged, IDataErrorInfo
	{
		#region FIELDS

		/// <summary>
		/// Holds the collection returned by the repository's Items at construction;
		/// TelNumCheckCallRespType searches it by name on every read.
		/// </summary>
		ObservableCollection<CHECKING_CALL_PROCESSOR> _checkingCallResponseType;
		IEntityRepository<CHECKING_CALL_PROCESSOR> _checkingCallProcessorRepo;

		LIFT_GROUP _liftGroupEntity;
		
		bool _isSelected;
		ObservableCollection<IHierarchicalItem> _items;
		IHierarchicalItem _parent;
		bool _isExpanded;

		bool _isEnabled = true;

		#endregion //FIELDS
		
		#region CONSTRUCTOR

		/// <summary>
		/// The handler is attached here and removed only in OnDispose, so the entity keeps this
		/// view model referenced until it is disposed.
		/// </summary>
		public LiftGroup(LIFT_GROUP liftGroupEntity) : base(liftGroupEntity)
		{
			_liftGroupEntity = liftGroupEntity;
			_liftGroupEntity.PropertyChanged += _liftGroupEntity_PropertyChanged;
			InitializeMembers();
		}

		void _liftGroupEntity_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateProperty(e.PropertyName);
		}

		void UpdateProperty(string propertyName)
		{
			// Each check takes the entity member's name from a lambda, so renaming that member
			// keeps the comparison in step; entity members not listed here, such as users or
			// plans, raise nothing.
			if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _liftGroupEntity.name)))
				OnPropertyChanged("Name");

			// Several raised names differ from the entity names: lift_group is reported as
			// LiftGroupParent and tel_num_checking_call_periodicity as TelNumCheckCallPeriodicity.
			if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _liftGroupEntity.lift_group)))
				OnPropertyChanged("LiftGroupParent");
			if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _liftGroupEntity.lift_type)))
				OnPropertyChanged("LiftType");
			if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _liftGroupEntity.lift_address)))
				OnPropertyChanged("LiftAddress");


			if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _liftGroupEntity.lift_plan)))
				OnPropertyChanged("LiftPlan");
			if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _liftGroupEntity.tel_num_alarm_call_resp_type)))
				OnPropertyChanged("TelNumAlarmCallRespType");
			if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _liftGroupEntity.tel_num_checking_call_periodicity)))
				OnPropertyChanged("TelNumCheckCallPeriodicity");
			if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _liftGroupEntity.tel_num_checking_call_resp_type)))
				OnPropertyChanged("TelNumCheckCallRespType");


			if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _liftGroupEntity.sch_first_run)))
				OnPropertyChanged("SchFirstRun");
			if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _liftGroupEntity.sch_attempts)))
				OnPropertyChanged("SchAttempts");

			if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _liftGroupEntity.license_users)))
				OnPropertyChanged("LicenseUsers");
			if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => _liftGroupEntity.license_intercoms)))
				OnPropertyChanged("LicenseIntercoms");
		}

		void InitializeMembers()
		{
			_items = new ObservableCollection<IHierarchicalItem>();

			// The repository comes from the static EntityManagerProxy.Manager, so that manager
			// must be available before any LiftGroup is constructed.
			_checkingCallProcessorRepo = EntityManagerProxy.Manager.GetRepository<CHECKING_CALL_PROCESSOR>();
			_checkingCallResponseType = _checkingCallProcessorRepo.Items;
		}

		#endregion //CONSTRUCTOR

		#region DISPOSE

		protected override void OnDispose()
		{
			base.OnDispose();
			// Unhooks the handler added in the constructor so the entity stops forwarding changes
			// to this view model.
			if (_liftGroupEntity != null)
				_liftGroupEntity.PropertyChanged -= _liftGroupEntity_PropertyChanged;
		}

		#endregion //DISPOSE

		#region PROPERTIES

		public LIFT_GROUP LiftGroupEntity
		{
			get
			{
				return _liftGroupEntity;
			}
		}

		/// <summary>
		/// Read-only; the link is changed through Parent, and UpdateProperty reports the entity
		/// change under this name.
		/// </summary>
		public LIFT_GROUP LiftGroupParent
		{
			get
			{
				return _liftGroupEntity.lift_group;
			}
		}

		public string Name
		{
			get
			{
				return _liftGroupEntity.name;
			}
			set
			{
				if (value != _liftGroupEntity.name)
				{
					_liftGroupEntity.name = value;
					OnPropertyChanged("Name");
				}
			}
		}

		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (value != _isSelected)
				{
					_isSelected = value;
					OnPropertyChanged("IsSelected");
				}
			}
		}
		public ObservableCollection<IHierarchicalItem> Items
		{
			get
			{
				return _items;
			}
		}
		public IHierarchicalItem Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				// This setter raises no Parent notification of its own; it only keeps the entity's
				// lift_group link matching the tree.
				if (value != _parent)
				{
					_parent = value;

					if (_parent != null)
					{
						// The parent is treated as a LiftGroup, and its entity becomes lift_group;
						// the write is skipped when the link already equals it, so no redundant
						// entity change is made.
						if (_liftGroupEntity.lift_group == null || !_liftGroupEntity.lift_group.Equals((_parent as LiftGroup).LiftGroupEntity))
						{
							_liftGroupEntity.lift_group = (_parent as LiftGroup).LiftGroupEntity;
						}
					}
					else
					{
						// Clearing the parent detaches the entity from its parent group; if the
						// link is already null, the entity is left untouched.
						if (_liftGroupEntity.lift_group != null)
						{
							_liftGroupEntity.lift_group = null;
						}
					}
				}
			}
		}
		public string Path
		{
			get
			{
				// Built recursively from the root. For example, a group "B" under a root group "A"
				// gives "A\B".
				return Parent == null ? Name : Parent.Path + Separator + Name;
			}
		}
		public string Separator
		{
			get { return "\\"; }
		}
		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				if (value != _isExpanded)
				{
					_isExpanded = value;
					OnPropertyChanged("IsExpanded");
				}
			}
		}

		public System.Collections.Generic.ICollection<USER> Users
		{
			get
			{
				return _liftGroupEntity.users;
			}
		}

		public System.Collections.Generic.ICollection<PLAN> Plans
		{
			get
			{
				return _liftGroupEntity.plans;
			}
		}

		public GenLIFT_TYPE LiftType
		{
			get
			{
				return _liftGroupEntity.lift_type;
			}
			set
			{
				if (value != _liftGroupEntity.lift_type)
				{
					_liftGroupEntity.lift_type = value;
					OnPropertyChanged("LiftType");
				}
			}
		}

		public string LiftAddress
		{
			get
			{
				return _liftGroupEntity.lift_address;
			}
			set
			{
				if (value != _liftGroupEntity.lift_address)
				{
					_liftGroupEntity.lift_address = value;
					OnPropertyChanged("LiftAddress");
				}
			}
		}

		public PLAN LiftPlan
		{
			get
			{
				return _liftGroupEntity.lift_plan;
			}
			set
			{
				if (value != _liftGroupEntity.lift_plan)
				{
					_liftGroupEntity.lift_plan = value;
					OnPropertyChanged("LiftPlan");
				}
			}
		}

		public int TelNumCheckCallPeriodicity
		{
			get
			{
				return _liftGroupEntity.tel_num_checking_call_periodicity;
			}
			set
			{
				if (value != _liftGroupEntity.tel_num_checking_call_periodicity)
				{
					_liftGroupEntity.tel_num_checking_call_periodicity = value;
					OnPropertyChanged("TelNumCheckCallPeriodicity");
				}
			}
		}

		public GenALARM_CALL_EVALUATE_TYPE TelNumAlarmCallRespType
		{
			get
			{
				return _liftGroupEntity.tel_num_alarm_call_resp_type;
			}
			set
			{
				if (value != _liftGroupEntity.tel_num_alarm_call_resp_type)
				{
					_liftGroupEntity.tel_num_alarm_call_resp_type = value;
					OnPropertyChanged("TelNumAlarmCallRespType");
				}
			}
		}

		public CHECKING_CALL_PROCESSOR TelNumCheckCallRespType
		{
			get
			{
				// Returns null when no loaded processor has the name stored on the entity.
				return _checkingCallResponseType.FirstOrDefault(x => x.name == _liftGroupEntity.tel_num_checking_call_resp_type);
			}
			set
			{
				// A null value is ignored, so the stored name cannot be cleared through this
				// setter; only a different name is written.
				if (value != null && _liftGroupEntity.tel_num_checking_call_resp_type != value.name)
				{
					_liftGroupEntity.tel_num_checking_call_resp_type = value.name;
					OnPropertyChanged("TelNumCheckCallRespType");
				}
			}
		}

		public DateTime SchFirstRun
		{
			get
			{
				return _liftGroupEntity.sch_first_run;
			}
			set
			{
				if (value != _liftGroupEntity.sch_first_run)
				{
					_liftGroupEntity.sch_first_run = value;
					OnPropertyChanged("SchFirstRun");
				}
			}
		}
		
		public int SchAttempts
		{
			get
			{
				return _liftGroupEntity.sch_attempts;
			}
			set
			{
				if (value != _liftGroupEntity.sch_attempts)
				{
					_liftGroupEntity.sch_attempts = value;
					OnPropertyChanged("SchAttempts");
				}
			}
		}

		public int LicenseUsers
		{
			get
			{
				return _liftGroupEntity.license_users;
			}
			set
			{
				if (_liftGroupEntity.license_users != value)
				{
					_liftGroupEntity.license_users = value;
					OnPropertyChanged("LicenseUsers");
				}
			}
		}

		public int LicenseIntercoms
		{
			get
			{
				return _liftGroupEntity.license_intercoms;
			}
			set
			{
				if (_liftGroupEntity.license_intercoms != value)
				{
					_liftGroupEntity.license_intercoms = value;
					OnPropertyChanged("LicenseIntercoms");
				}
			}
		}
		#endregion

		#region IDataErrorInfo

		public string Error
		{
			get
			{
				return _liftGroupEntity.Error;
			}
		}

		/// <summary>
		/// Maps view-model property names to entity column names for validation; any other
		/// property, for example LiftType or LiftPlan, reports no error.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				if (columnName == "Name")
					return _liftGroupEntity["name"];

				if (columnName == "LiftAddress")
					return _liftGroupEntity["lift_address"];

				return null;
			}
		}

		#endregion IDataErrorInfo

		#region INotifyPropertyChange

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{

			// The handler is copied to a local first, so the null check and the call use the same
			// delegate even if subscribers change in between.
			PropertyChangedEventHandler handler = PropertyChanged;

			if (handler != null)
			{
				var e = new PropertyChangedEventArgs(propertyName);
				handler(this, e);
			}
		}

		#endregion //INotifyPropertyChange

		#region IsEnabled

		/// <summary>
		/// View-only state that is not stored on the entity; it starts as true.
		/// </summary>
		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				if (_isEnabled != value)
				{
					_isEnabled = value;
					OnPropertyChanged("IsEnabled");
				}
			}
		}

		#endregion //IsEnabled

	}
}
