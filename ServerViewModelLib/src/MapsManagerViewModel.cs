/*
 * Keeps a collection of Map wrappers in step with the MAP repository and exposes the key of the
 * map named "default" as ApiKey. InitializeMembers attaches a collection handler to the
 * repository's Items, then replays the current items as one Add event. Existing and later maps
 * therefore go through the same path. Each wrapper's PropertyChanged is watched, so a Key change
 * on any map raises "ApiKey". OnDispose disposes the wrappers and detaches both the wrapper and
 * repository handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using serverModelLib;
using serverModelLib.Model;

namespace ServerViewModelLib
{
    /// <summary>
    /// view model for administrating maps
    /// </summary>
    public class MapsManagerViewModel : AppLib.ViewModelBase
    {
        #region private members


        /// <summary>
        /// repo for maps
        /// </summary>
        private serverModelLib.IEntityRepository<serverModelLib.Model.MAP> _mapRepo;

        /// <summary>
        /// maps
        /// </summary>
        private ObservableCollection<Map> _maps;

        /// <summary>
        /// event handler
        /// </summary>
        private NotifyCollectionChangedEventHandler _notifyCollectionEventHandler;

        #endregion

        #region construction

        /// <summary>
        /// Initializes a new instance of the MapsManagerViewModel class.
        /// </summary>
        public MapsManagerViewModel()
        {
            InitializeMembers();
        }

        #endregion

        #region private methods

        /// <summary>
        /// subscribes to the map repository
        /// </summary>
        private void InitializeMembers()
        {
            _maps = new ObservableCollection<Map>();

            if (EntityManagerProxy.Manager != null)
            {
                _mapRepo = EntityManagerProxy.Manager.GetRepository<MAP>();

                if (_mapRepo != null)
                {
                    // The delegate is stored so that OnDispose removes exactly the instance that
                    // was added.
                    _notifyCollectionEventHandler = ParamRepoItems_CollectionChanged;
                    _mapRepo.Items.CollectionChanged += _notifyCollectionEventHandler;
                    // Maps loaded before this view model are wrapped as if just added.
                    ParamRepoItems_CollectionChanged(_mapRepo.Items, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, _mapRepo.Items.ToList()));
                }
            }
        }

        /// <summary>
        /// collection changed action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ParamRepoItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (MAP entity in e.NewItems)
                {
                    // The Any check stops the replayed Add and a later real Add of the same entity
                    // from creating two wrappers. "ApiKey" is raised once per entity in the event,
                    // whether or not it was wrapped.
                    if (!_maps.Any(x => x.MapEntity.Equals(entity)))
                    {
                        Map param = new Map(entity);
                        param.PropertyChanged += Map_PropertyChanged;
                        _maps.Add(param);
                    }
                    OnPropertyChanged("ApiKey");
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (MAP entity in e.OldItems)
                {
                    // The Add check keeps at most one wrapper per entity, which SingleOrDefault
                    // relies on. A removed entity with no wrapper is ignored.
                    Map map = _maps.SingleOrDefault(x => x.MapEntity.Equals(entity));
                    if (map != null)
                    {
                        map.PropertyChanged -= Map_PropertyChanged;
                        _maps.Remove(map);
                    }
                }
            }
        }


        /// <summary>
        /// property changed action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Map_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Key changes on any map raise "ApiKey", not only changes on the map named "default".
            if (e.PropertyName == PropertyNameToString.GetPropertyNameOf(() => ((Map)sender).Key))
            {
                OnPropertyChanged("ApiKey");
            }
        }

        #endregion

        #region OnDispose

        /// <summary>
        /// on dispose
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();

            // The wrapper handlers are detached here. The repository handler is detached below
            // only if it was attached.
            if (_maps != null)
            {
                foreach (Map map in _maps)
                {
                    map.Dispose();
                    map.PropertyChanged -= Map_PropertyChanged;
                }
            }
            // The repository collection subscription is removed and the stored reference is
            // cleared.
            if (_mapRepo != null && _notifyCollectionEventHandler != null)
            {
                _mapRepo.Items.CollectionChanged -= _notifyCollectionEventHandler;
            }
            _notifyCollectionEventHandler = null;
        }

        #endregion

        #region public properites

        /// <summary>
        /// API key
        /// </summary>
        public string ApiKey
        {
            get
            {
                // With no maps, returns an empty string. With maps but none named "default", it
                // returns null. With a "default" map, it returns that map's Key.
                if (_maps.Count > 0)
                {
                    Map map = _maps.FirstOrDefault(row => row.Name == "default");
                    return map?.Key;
                }
                return string.Empty;
            }
            set
            {
                // The name match is exact and case-sensitive. When no map is named "default", the
                // value is discarded and no map is created. A real change raises "ApiKey" here and
                // again through Map_PropertyChanged when the wrapper raises "Key".
                Map map = _maps.FirstOrDefault(row => row.Name == "default");
                if (map != null)
                {
                    if (map.Key != value)
                    {
                        map.Key = value;
                        OnPropertyChanged("ApiKey");
                    }
                }

            }
        }
        #endregion
    }
}
