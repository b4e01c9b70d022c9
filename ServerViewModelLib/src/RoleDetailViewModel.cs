/*
 * Holds the role currently shown in a detail view. The constructor subscribes to RoleDetailRequest
 * messages on the default messenger, and each message replaces Role and raises a change
 * notification. Disposal unsubscribes, so the instance then stops receiving roles.
 */
using AppLib;
using AppLib.ModalDialogs;
using CentralModelLib.Model;
using GalaSoft.MvvmLight.Messaging;
using serverModelLib;
using serverModelLib.Model;
using Google.Maps;

namespace ServerViewModelLib
{
    public class RoleDetailViewModel : ViewModelBase
    {
        #region Members
        private Role _role;
        #endregion // Members

        #region Constructors
        public RoleDetailViewModel() {
            InitializeEventSystem();
        }
        #endregion // Constructors

        #region Events
        public void InitializeEventSystem() {
            Messenger.Default.Register<RoleDetailRequest>(this, SetRole);
        }
        #endregion // Events

        #region Msg Handlers
        private void SetRole(RoleDetailRequest req) {
            this.Role = req.Message;
        }
        #endregion // Msg Handlers

        #region Dispose
        protected override void OnDispose() {
            base.OnDispose();
            // Unregistering with the same handler that was registered drops the messenger's link
            // to this instance, so later requests no longer update a disposed view model.
            Messenger.Default.Unregister<RoleDetailRequest>(this, SetRole);
        }
        #endregion // Dispose

        #region Public Properties
        public Role Role {
            get { return this._role; }
            set {
                this._role = value;
                OnPropertyChanged("Role");
            }
        }
        #endregion // Public Properties
    }
}
