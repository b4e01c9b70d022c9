/*
 * Keeps Users in step with a live connection collection: it lists the distinct dispatchers named
 * by each connection's communicator_id, excluding the logged-in user. A dispatcher is added for
 * each new connection, and also for a connection whose communicator_id is set later. A removed
 * connection drops its dispatcher only when no remaining connection refers to that user. _map
 * links each USER to its row, so each user appears once and can be found again for removal.
 */
using AppLib;
using serverModelLib.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Communicator.ViewModel {

    public class AvailableDispatchersViewModel : AppLib.ViewModelBase {

        public ObservableCollection<DispatcherViewModel> Users {
            get;
            set;
        }

        public System.Windows.Input.ICommand Cmd { get; set; }

        public DispatcherViewModel SelectedConnection {
            get;
            set;
        }

        private Dictionary<USER, DispatcherViewModel> _map;
        private ObservableCollection<CONNECTION> _connections;
        private USER _loggedUser;

        public AvailableDispatchersViewModel(ObservableCollection<CONNECTION> connections, USER loggedUser) {
            this.Users = new ObservableCollection<DispatcherViewModel>();
            this._map = new Dictionary<USER, DispatcherViewModel>();
            this._connections = connections;
            this._connections.CollectionChanged += _connections_CollectionChanged;

            this._loggedUser = loggedUser;

            AddDispatcherData(this._connections);
        }

        private void _connections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {

            // Only Add and Remove are handled; Replace, Move and Reset leave Users unchanged.
            switch (e.Action) {
                case NotifyCollectionChangedAction.Add:
                    AddDispatcherData(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    DeleteDispatcherData(e.OldItems);
                    break;
            }
        }

        private void DeleteDispatcherData(IList items) {
            foreach (CONNECTION conn in items) {
                // Unsubscribing means a removed connection can no longer trigger additions through
                // later property changes.
                conn.PropertyChanged -= conn_PropertyChanged;
                // The Any check keeps the row while another remaining connection still points to
                // the same dispatcher. For example, with two connections for user X, removing one
                // leaves X listed.
                if ((conn.communicator_id != null) && (conn.communicator_id.Id != this._loggedUser.Id)
                    && this._map.ContainsKey(conn.communicator_id)
                    && !this._connections.Any(c => object.Equals(c.communicator_id, conn.communicator_id))) {
                    RemoveUser(conn.communicator_id);
                }
            }
        }

        private void conn_PropertyChanged(object sender, PropertyChangedEventArgs e) {

            // This catches a communicator_id assigned after the connection was added, which
            // AddDispatcherData skipped while the id was still null.
            if (e.PropertyName == "communicator_id") {

                DispatcherViewModel user = null;
                CONNECTION conn = (CONNECTION)sender;

                // The logged-in user is matched by Id rather than by object, so a different
                // instance for the same account is still excluded.
                if ((conn.communicator_id != null) && (conn.communicator_id.Id != this._loggedUser.Id)) {
                    // Pokud se conn.communicator_id uz vyskytuje v kolekci, tak se nepridava znovu
                    this._map.TryGetValue(conn.communicator_id, out user);
                    if (user == null)
                        AddUser(conn.communicator_id);
                }
            }
        }

        private void AddDispatcherData(IList items) {
            foreach (CONNECTION conn in items) {
                // Every connection is subscribed, including those without a dispatcher yet, so a
                // later communicator_id assignment is caught.
                conn.PropertyChanged += conn_PropertyChanged;
                if ((conn.communicator_id != null) && (conn.communicator_id.Id != this._loggedUser.Id)
                    && !this._map.ContainsKey(conn.communicator_id)) {
                    AddUser(conn.communicator_id);
                }
            }
        }

        private void AddUser(USER user) {
            this.Users.Add(new DispatcherViewModel(user));
            // The map stores the row just appended, which is the last element, so RemoveUser can
            // find and remove that exact row.
            this._map.Add(user, this.Users[this.Users.Count - 1]);
        }

        private void RemoveUser(USER user) {
            this.Users.Remove(this._map[user]);
            this._map.Remove(user);
        }
    }

    public class DispatcherViewModel : AppLib.ViewModelBase {

        private USER _user;
        public String Name {
            get {
                // For example, user name ab, first name A and surname B give "ab (A B)".
                return $"{this._user.username} ({this._user.firstname} {this._user.surname})";
            }
        }

        public String Contact {
            get {
                return this._user.tel_num;
            }
        }

        public DispatcherViewModel(USER user) {
            this._user = user;
        }
    }

}
