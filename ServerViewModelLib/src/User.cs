/*
 * Wraps a USER entity as a bindable view model for a user tree: most properties read and write
 * straight through to the entity and raise PropertyChanged under the view-model name. Changes made
 * on the entity itself arrive through its own PropertyChanged event, and UpdateProperty translates
 * those entity member names into view-model names. Validation runs through IDataErrorInfo by
 * mapping view-model names back to entity names in _propertiesMapping. SMS and email notification
 * settings are not fields of the entity; they are USER_CHANNEL_TYPE rows that are queried, created
 * and deleted through a repository.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using static pclibCS.Generated.GeneratedTables;
using serverModelLib;
using serverModelLib.Model;
using AppLib.ModalDialogs;
namespace ServerViewModelLib {


    /// <summary>
    /// User class data
    /// </summary>
    public class User : EntityViewModelBase, IHierarchicalItem, IDataErrorInfo {

        #region fields

        /// <summary>
        /// Repository for the per-user notification channel rows read and written by
        /// SMSNotifications and EmailNotifications.
        /// </summary>
        private IEntityRepository<USER_CHANNEL_TYPE> _channelTypeRepo;
        /// <summary>
        /// Holds the SMS channel row last found by the SMSNotifications getter or created by its
        /// setter; the setter deletes it when notifications are switched off.
        /// </summary>
        private USER_CHANNEL_TYPE _smsChannel;
        /// <summary>
        /// Holds the email channel row last found by the EmailNotifications getter or created by
        /// its setter, in the same way as _smsChannel.
        /// </summary>
        private USER_CHANNEL_TYPE _emailChannel;
        /// <summary>
        /// Maps view-model property names to entity property names so the IDataErrorInfo indexer
        /// can ask the entity for errors on the right member.
        /// </summary>
        private Dictionary<string, string> _propertiesMapping;
        /// <summary>
        /// Role wrapper built lazily by Rights and rebuilt by the Role setter; it stays null until
        /// one of those runs.
        /// </summary>
        private Role _rights;
        private USER _userEntity;
        private bool _isSelected = false;
        private IHierarchicalItem _parent;
        /// <summary>
        /// New or Saved; the Role setter asks for confirmation only when this is not New.
        /// </summary>
        private UserState _state;

        #endregion

        #region constructor / destructor

        /// <summary>
        /// Leaves the entity, repository and mapping unset, so only members that check for a null
        /// entity can be used on an instance built this way.
        /// </summary>
        public User() {
        }

        /// <summary>
        /// Subscribes to the entity's change events before building the property mapping; OnDispose
        /// removes the same handler again.
        /// </summary>
        public User(USER userEntity, UserState state) : base(userEntity) {
            _userEntity = userEntity;
            this._userEntity.PropertyChanged += new PropertyChangedEventHandler(_userEntity_PropertyChanged);
            _state = state;
            _channelTypeRepo = EntityManagerProxy.Manager.GetRepository<USER_CHANNEL_TYPE>();
            InitializeMember();
        }

        /// <summary>
        /// Each entry pairs a view-model property with the entity member name produced by
        /// GetPropertyNameOf, so renaming an entity member updates the mapping at compile time.
        /// SIPName is paired with tel_num, the same entity member as TelNum. Role, Lifts, the Sip
        /// port and type properties and the notification flags have no entry.
        /// </summary>
        private void InitializeMember() {
            this._propertiesMapping = new Dictionary<string, string>();
            this._propertiesMapping.Add("Name", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.username));
            this._propertiesMapping.Add("Password", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.password));
            this._propertiesMapping.Add("FirstName", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.firstname));
            this._propertiesMapping.Add("SurName", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.surname));
            this._propertiesMapping.Add("Description", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.description));
            this._propertiesMapping.Add("TelNum", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.tel_num));
            this._propertiesMapping.Add("Email", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.email));
            this._propertiesMapping.Add("SIPName", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.tel_num));
            this._propertiesMapping.Add("SIPUsername", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.sip_username));
            this._propertiesMapping.Add("SIPPassword", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.sip_password));
            this._propertiesMapping.Add("SIPDomain", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.sip_domain));
            this._propertiesMapping.Add("Company", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.company));
            this._propertiesMapping.Add("SIPRegistrar", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.sip_registrar));
            this._propertiesMapping.Add("SIPServer", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.sip_server));
            this._propertiesMapping.Add("SIPRegistrationTimeout", PropertyNameToString.GetPropertyNameOf(() => this._userEntity.sip_reg_timeout));

        }

        /// <summary>
        /// Forwards entity change notifications so bindings on this view model refresh when the
        /// entity is changed elsewhere.
        /// </summary>
        void _userEntity_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            UpdateProperty(e.PropertyName);
        }

        /// <summary>
        /// The checks are separate ifs, not else-if, so one entity name can raise several
        /// view-model names: a tel_num change raises both TelNum and SIPName, and a role change
        /// raises Role and IsDispatcher. Entity members with no matching check, such as sip_port or
        /// sip_rtp_type, raise nothing here.
        /// </summary>
        private void UpdateProperty(string propertyName) {
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.username))) {
                OnPropertyChanged("Name");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.firstname))) {
                OnPropertyChanged("FirstName");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.surname))) {
                OnPropertyChanged("SurName");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.tel_num))) {
                OnPropertyChanged("TelNum");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.role))) {
                OnPropertyChanged("Role");
                OnPropertyChanged("IsDispatcher");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.password))) {
                OnPropertyChanged("Password");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.lifts))) {
                OnPropertyChanged("Lifts");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.email))) {
                OnPropertyChanged("Email");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.description))) {
                OnPropertyChanged("Description");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.company))) {
                OnPropertyChanged("Company");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.tel_num))) {
                OnPropertyChanged("SIPName");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.sip_username))) {
                OnPropertyChanged("SIPUsername");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.sip_password))) {
                OnPropertyChanged("SIPPassword");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.sip_domain))) {
                OnPropertyChanged("SIPDomain");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.sip_registrar))) {
                OnPropertyChanged("SIPRegistrar");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.sip_server))) {
                OnPropertyChanged("SIPServer");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.role.is_dispatcher))) {
                OnPropertyChanged("IsDispatcher");
            }
            if (propertyName.Equals(PropertyNameToString.GetPropertyNameOf(() => this._userEntity.sip_reg_timeout))) {
                OnPropertyChanged("SIPRegistrationTimeout");
            }
        }

        /// <summary>
        /// A new delegate on the same target and method compares equal to the one added in the
        /// constructor, so this removes that subscription.
        /// </summary>
        protected override void OnDispose() {
            base.OnDispose();
            if(this._userEntity!=null){
                this._userEntity.PropertyChanged -= new PropertyChangedEventHandler(_userEntity_PropertyChanged);
            }
        }

        #endregion

        #region public properties
        public uint Id {
            get {
                return this._userEntity.Id;
            }
        }

        public string Name {
            get {
                return this._userEntity.username;
            }
            // Writes go straight to the entity and raise the event only when the value differs;
            // string comparison here is by value, so setting the same text raises nothing.
            set {
                if (value != this._userEntity.username) {
                    this._userEntity.username = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public string Password {
            get {
                return this._userEntity.password;
            }
            set {
                if (value != this._userEntity.password) {
                    this._userEntity.password = value;
                    OnPropertyChanged("Password");
                }
            }
        }

        public string FirstName {
            get {
                return this._userEntity.firstname;
            }
            set {
                if (value != this._userEntity.firstname) {
                    this._userEntity.firstname = value;
                    OnPropertyChanged("FirstName");
                }
            }
        }

        public string SurName {
            get {
                return this._userEntity.surname;
            }
            set {
                if (value != this._userEntity.surname) {
                    this._userEntity.surname = value;
                    OnPropertyChanged("SurName");
                }
            }
        }

        public ROLE Role {
            get {
                return this._userEntity.role;
            }
            // For a user that is not New a modal confirmation is shown over the main window; when
            // it returns false the role is left as it was. Once accepted, or for a New user, the
            // role is written, _rights is rebuilt from it and Role is raised even if the same role
            // was chosen again.
            set {
                if(_state != UserState.New){
                     bool? result = new ConfirmWindow().ShowDialog(Application.Current.MainWindow, SharedStrings.Resources.UserRoleChangeTitle,SharedStrings.Resources.UserRoleChangeMessage,SharedStrings.Resources.UserRoleChangeSolution);
                     if (!result.Value) { return; }
                }

                this._userEntity.role = value;
                this._rights = new Role(this._userEntity.role);
                OnPropertyChanged("Role");
            }
        }

        /// <summary>
        /// Created on first read from the entity's current role and kept until the Role setter
        /// replaces it.
        /// </summary>
        public Role Rights {
            get {
                if (this._rights == null) {
                    this._rights = new Role(this._userEntity.role);
                }
                return this._rights;
            }
        }

        public string Path {
            get {
                if (this.Parent != null) {
                    return this.Parent.Path + Separator + this.Name;
                } else {
                    return this.Name;
                }
            }
        }

        public string Separator {
            get {
                return "\\";
            }
        }

        public string Company {
            get {
               return this._userEntity.company;
            }
            set {
                if (value != this._userEntity.company) {
                    this._userEntity.company = value;
                    OnPropertyChanged("Company");
                }
            }
        }

        public string TelNum {
            get {
               return this._userEntity.tel_num;
            }
            set {
                if (value != this._userEntity.tel_num) {
                    this._userEntity.tel_num = value;
                    OnPropertyChanged("TelNum");
                }
            }
        }

        public string Email {
            get {
                return this._userEntity.email;
            }
            set {
                if (value != this._userEntity.email) {
                    this._userEntity.email = value;
                    OnPropertyChanged("Email");
                }
            }
        }

        /// <summary>
        /// Read-only; the entity's lift collection itself is returned, so callers change that
        /// collection rather than a wrapper.
        /// </summary>
        public ICollection<LIFT> Lifts {
            get {
                return this._userEntity.lifts;
            }
        }

        public string Description {
            get {
                return this._userEntity.description;
            }
            set {
                if (value != this._userEntity.description) {
                    this._userEntity.description = value;
                    OnPropertyChanged("Description");
                }
            }
        }

        public USER UserEntity {
            get {
                return this._userEntity;
            }
        }

        /// <summary>
        /// Always null, so a user has no child items in the IHierarchicalItem tree.
        /// </summary>
        public ObservableCollection<IHierarchicalItem> Items {
            get {
                return null;
            }
        }

        public bool IsSelected {
            get {
                return this._isSelected;
            }
            set {
                if (value != this._isSelected) {
                    this._isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public IHierarchicalItem Parent {
            get {
                return this._parent;
            }
            set {
                if (value != this._parent) {
                    this._parent = value;
                    OnPropertyChanged("Parent");
                }
            }
        }

        /// <summary>
        /// True when the entity's user_flags equals 1 or the role wrapper's name is DB_ADMIN. The
        /// role-name test only applies once _rights has been built by Rights or the Role setter;
        /// before that only the flag counts.
        /// </summary>
        public bool IsAdmin {
            get {
                if (this._userEntity.user_flags == 1) {
                    return true;
                }
                if (this._rights != null && this._rights.Name == "DB_ADMIN") {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A null role gives false rather than an exception; otherwise the role's is_dispatcher
        /// value must equal 1.
        /// </summary>
        public bool IsDispatcher {
            get {
                if (this._userEntity.role != null && this._userEntity.role.is_dispatcher == 1) {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Checks only the entity flag, unlike IsAdmin, which also accepts the DB_ADMIN role.
        /// </summary>
        public bool HasAdminFlag {
            get {
                return this._userEntity.user_flags == 1;
            }
        }

        /// <summary>
        /// Plain auto-property; changing it raises no PropertyChanged.
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Each read queries the repository for the single SMS row of this user and caches it in
        /// _smsChannel; SingleOrDefault throws if more than one such row exists.
        /// </summary>
        public bool SMSNotifications {
            get {
                _smsChannel = _channelTypeRepo.Items.SingleOrDefault(x => x.user_id == this._userEntity.Id && x.channel_type_id == GenCHANNEL_TYPE.DB_SMS);
                if (this._smsChannel != null) { return true; }
                return false;
            }
            // Switching on creates and saves a row only when none exists yet, so repeated true
            // sets add no duplicates. Switching off deletes the row cached in _smsChannel and
            // clears it. The event is raised on every set, even when nothing changed.
            set {
                if (value == true) {
                    if (!_channelTypeRepo.Items.Any(x => x.user_id == this._userEntity.Id && x.channel_type_id == GenCHANNEL_TYPE.DB_SMS)) {
                        _smsChannel = _channelTypeRepo.New();
                        _smsChannel.channel_type_id = GenCHANNEL_TYPE.DB_SMS;
                        _smsChannel.user_id = this._userEntity.Id;
                        _channelTypeRepo.Save(_smsChannel);
                    }
                } else {
                    _channelTypeRepo.Delete(_smsChannel);
                    _smsChannel = null;
                }
                OnPropertyChanged("SMSNotifications");
            }

        }

        /// <summary>
        /// Same pattern as SMSNotifications, using the email channel type and _emailChannel.
        /// </summary>
        public bool EmailNotifications {
            get {
                _emailChannel = _channelTypeRepo.Items.SingleOrDefault(x => x.user_id == this._userEntity.Id && x.channel_type_id == GenCHANNEL_TYPE.DB_EMAIL);
                if (this._emailChannel != null) { return true; }
                return false;
            }
            // True saves a new email row only if none exists for this user; false deletes the
            // cached _emailChannel row and clears the cache.
            set {
                if (value == true) {
                    if (!_channelTypeRepo.Items.Any(x => x.user_id == this._userEntity.Id && x.channel_type_id == GenCHANNEL_TYPE.DB_EMAIL)) {
                        _emailChannel = _channelTypeRepo.New();
                        _emailChannel.channel_type_id = GenCHANNEL_TYPE.DB_EMAIL;
                        _emailChannel.user_id = this._userEntity.Id;
                        _channelTypeRepo.Save(_emailChannel);
                    }
                } else {
                    _channelTypeRepo.Delete(_emailChannel);
                    _emailChannel = null;
                }
                OnPropertyChanged("EmailNotifications");
            }
        }

        public string SIPPassword {
            get {
                return this._userEntity.sip_password;
            }
            set {
                if (value != this._userEntity.sip_password) {
                    this._userEntity.sip_password = value;
                    OnPropertyChanged("SIPPassword");
                }
            }
        }

        public string SIPUsername {
            get {
                return this._userEntity.sip_username;
            }
            set {
                if (value != this._userEntity.sip_username) {
                    this._userEntity.sip_username = value;
                    OnPropertyChanged("SIPUsername");
                }
            }
        }

        public string SIPDomain {
            get {
                return this._userEntity.sip_domain;
            }
            set {
                if (value != this._userEntity.sip_domain) {
                    this._userEntity.sip_domain = value;
                    OnPropertyChanged("SIPDomain");
                }
            }
        }

        public string SIPServer {
            get {
                return this._userEntity.sip_server;
            }
            set {
                if (value != this._userEntity.sip_server) {
                    this._userEntity.sip_server = value;
                    OnPropertyChanged("SIPServer");
                }
            }
        }

        public string SIPRegistrar {
            get {
                return this._userEntity.sip_registrar;
            }
            set {
                if (value != this._userEntity.sip_registrar) {
                    this._userEntity.sip_registrar = value;
                    OnPropertyChanged("SIPRegistrar");
                }
            }
        }

        public int SIPRegistrationTimeout {
            get {
                return this._userEntity.sip_reg_timeout;
            }
            set {
                if (value != this._userEntity.sip_reg_timeout) {
                    this._userEntity.sip_reg_timeout = value;
                    OnPropertyChanged("SIPRegistrationTimeout");
                }
            }
        }

        /// <summary>
        /// Changes only the field; no PropertyChanged is raised, so bindings on State are not
        /// refreshed by this setter.
        /// </summary>
        public UserState State {
            get {
                return _state;
            }
            set {
                if (value != _state) {
                    _state = value;
                }
            }
        }

        public ICollection<LIFT_GROUP> LiftGroups {
            get {
                return this._userEntity.lift_groups;
            }
        }
#endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Object-level validation message taken directly from the entity.
        /// </summary>
        public string Error {
            get {
                return this._userEntity.Error;
            }
        }

        /// <summary>
        /// Translates the view-model column name through _propertiesMapping and returns the
        /// entity's message for that member. A name with no entry, for example Role or SipPort,
        /// makes the dictionary lookup throw KeyNotFoundException.
        /// </summary>
        public string this[string columnName] {
            get {
                return this._userEntity[this._propertiesMapping[columnName]];
            }
        }
        #endregion

        #region Custom properties

        /// <summary>
        /// Unlike the members above, this region checks for a missing entity: reads fall back to
        /// DB_DISABLED and writes are ignored without raising an event.
        /// </summary>
        public GenCP_RTP_TYPE SipRtpType {
            get {
                if (this._userEntity != null) { return this._userEntity.sip_rtp_type; }
                return GenCP_RTP_TYPE.DB_DISABLED;
            }
            // Assigns and raises the event on every set, without comparing to the current value
            // first.
            set {
                if (this._userEntity != null) {
                    this._userEntity.sip_rtp_type = value;
                    OnPropertyChanged("SipRtpType");
                }
            }
        }

        /// <summary>
        /// With no entity, reads return DB_UDP and writes are dropped.
        /// </summary>
        public GenCP_TRANSPORT_TYPE SipTransportType {
            get {
                if (this._userEntity != null) { return this._userEntity.sip_transport_type; }
                return GenCP_TRANSPORT_TYPE.DB_UDP;
            }
            set {
                if (this._userEntity != null) {
                    this._userEntity.sip_transport_type = value;
                    OnPropertyChanged("SipTransportType");
                }
            }
        }

        /// <summary>
        /// Every value of the RTP type enum, typed as object, suitable as a list source for
        /// choosing SipRtpType.
        /// </summary>
        public object SipRtpTypes {
            get { return Enum.GetValues(typeof(GenCP_RTP_TYPE)).Cast<GenCP_RTP_TYPE>(); }
        }

        /// <summary>
        /// Every value of the transport type enum, as a list source for choosing SipTransportType.
        /// </summary>
        public object SipTransportTypes {
            get { return Enum.GetValues(typeof(GenCP_TRANSPORT_TYPE)).Cast<GenCP_TRANSPORT_TYPE>(); }
        }

        /// <summary>
        /// Returns 0 when there is no entity; a set with no entity does nothing.
        /// </summary>
        public int SipRtpPort {
            get {
                if (this._userEntity != null) { return this._userEntity.sip_rtp_port; }
                return 0;
            }
            set {
                if (this._userEntity != null) {
                    this._userEntity.sip_rtp_port = value;
                    OnPropertyChanged("SipRtpPort");
                }
            }
        }

        /// <summary>
        /// Same null-entity handling as SipRtpPort: read gives 0, write is ignored.
        /// </summary>
        public int SipPort {
            get {
                if (this._userEntity != null) { return this._userEntity.sip_port; }
                return 0;
            }
            set {
                if (this._userEntity != null) {
                    this._userEntity.sip_port = value;
                    OnPropertyChanged("SipPort");
                }
            }
        }
        #endregion

        #region events
        /// <summary>
        /// The event raised by OnPropertyChanged below; every property setter in this class reports
        /// its changes through it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises only the event declared in this class and does not call the base implementation;
        /// nothing is raised when there are no subscribers.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName) {
            if (PropertyChanged != null) {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                PropertyChanged(this, e);
            }
        }

        #endregion

        #region UserNotification

        /// <summary>
        /// Static, so handlers added through UserNotification are shared by every User instance
        /// rather than held per user.
        /// </summary>
        static UserNotificationHandler _userNotificationHandler;
        /// <summary>
        /// Custom add and remove combine handlers into and remove them from the shared static
        /// delegate.
        /// </summary>
        public static event UserNotificationHandler UserNotification
        {
            add { _userNotificationHandler += value; }
            remove { _userNotificationHandler -= value; }
        }

        bool _isEnabled = true;
        /// <summary>
        /// Starts true and raises IsEnabled only when the value actually changes.
        /// </summary>
        public bool IsEnabled 
        { 
            get { return this._isEnabled; } 
            set 
            {
                if (this._isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled"); 
                }
            } 
        }

        #endregion

        #region Enum UserState


        /// <summary>
        /// New is the state in which the Role setter skips its confirmation dialog; any other
        /// state, such as Saved, triggers it.
        /// </summary>
        public enum UserState:int {
            New = 0,
            Saved = 1
        }

        #endregion
    }
}
