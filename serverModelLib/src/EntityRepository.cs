using System;
using System.Collections.ObjectModel;
using System.Reflection;
using pclibCS.Database.Model;

namespace serverModelLib
{
    /// <summary>
    /// Access to one entity type: its live collection, new entities, and saving or deleting them.
    /// </summary>
    public interface IEntityRepository<T> where T : IEntityBase
    {
        /// <summary>
        /// The first read also starts loading the table from the server.
        /// </summary>
        ObservableCollection<T> Items { get; }

        /// <summary>
        /// A new entity, not accepted until Save.
        /// </summary>
        T New();

        /// <summary>
        /// Accepts a new entity into its collection and the cache; false when a column is invalid.
        /// </summary>
        bool Save(T entity);

        void Delete(T entity);
    }

    /// <summary>
    /// The repository ServerModel makes for every entity type.
    /// </summary>
    public class EntityRepository<T> : IEntityRepository<T> where T : IEntityBase
    {
        private readonly ServerModel _model;
        private readonly ModelMapper _mapper;

        public EntityRepository(ServerModel model, ModelMapper mapper)
        {
            _model = model;
            _mapper = mapper;
        }

        public ObservableCollection<T> Items
        {
            get { return (ObservableCollection<T>)_model.GetEntityCollection(typeof(T)); }
        }

        public T New()
        {
            return (T)Activator.CreateInstance(typeof(T), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { _model, _mapper }, null);
        }

        public bool Save(T entity)
        {
            return _model.AcceptRow(entity);
        }

        public void Delete(T entity)
        {
            _model.Delete(entity);
        }
    }
}
