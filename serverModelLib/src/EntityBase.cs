/*
 * Wraps a generated row as an entity. A static constructor sorts TEntity's ORM-mapped fields once,
 * and bindEvents turns changes of many-to-many collections into ServerModel mapping-row creates
 * and deletes; the NoBinding methods change those collections without that. UpdateColumn maps
 * field names to their columns before ModelBase writes them, and CheckLazy fetches lazy fields
 * when they are read. Mapper data errors are kept per column for Error and the indexer, and each
 * change raises PropertyChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;

namespace serverModelLib
{
    /// <summary>
    /// Base of every Model entity: one generated row (TRow) behind ModelBase, the ManyToOne and
    /// ManyToMany fields of TEntity, the column errors the mapper reports and change notices.
    /// </summary>
    public abstract class EntityBase<TRow, TEntity> : ModelBase<TRow>, IEntityBase
        where TRow : GenTableBase, new()
        where TEntity : EntityBase<TRow, TEntity>
    {
        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each TEntity has its own
        /// lists, filled once by the static constructor.
        /// </summary>
        private static readonly List<Tuple<FieldInfo, OrmMappingAttribute>> _eagerFields = new List<Tuple<FieldInfo, OrmMappingAttribute>>();
        private static readonly List<Tuple<FieldInfo, OrmMappingAttribute>> _lazyFields = new List<Tuple<FieldInfo, OrmMappingAttribute>>();
        /// <summary>
        /// Keyed by the attribute's mapping table type; a second field naming the same table
        /// replaces the first.
        /// </summary>
        private static readonly Dictionary<Type, Tuple<FieldInfo, OrmMappingAttribute>> _mtmProperties = new Dictionary<Type, Tuple<FieldInfo, OrmMappingAttribute>>();

        static EntityBase()
        {
            foreach (var fi in typeof(TEntity).GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
            {
                var attr = (OrmMappingAttribute)Attribute.GetCustomAttribute(fi, typeof(OrmMappingAttribute));
                if (attr == null)
                    continue;
                // A field whose FetchType is not EAGER goes to the lazy list, and many-to-many
                // fields also land in one of the two lists.
                var pair = Tuple.Create(fi, attr);
                (attr.FetchType == FetchType.EAGER ? _eagerFields : _lazyFields).Add(pair);
                if (attr is ManyToManyAttribute)
                    _mtmProperties[((ManyToManyAttribute)attr).MappingTableType] = pair;
            }
        }

        protected readonly ServerModel _model;
        private readonly Dictionary<string, string> _errors = new Dictionary<string, string>();
        // Eager many-to-one fields are fetched with the row, so an update of their column fetches
        // them again.
        private readonly List<Tuple<FieldInfo, OrmMappingAttribute>> _fetchedFields = _eagerFields.FindAll(p => p.Item2 is ManyToOneAttribute);

        public event PropertyChangedEventHandler PropertyChanged;

        protected EntityBase(ServerModel model, ModelMapper mapper) : base(mapper)
        {
            _model = model;
            // Routes the inherited DataErrorEvent into _errors through onDataError.
            DataErrorEvent += onDataError;
        }

        protected EntityBase(ServerModel model, ModelMapper mapper, TRow row) : base(mapper, row)
        {
            _model = model;
            DataErrorEvent += onDataError;
        }

        public uint Id { get { return _row.id; } }

        public IList<Tuple<FieldInfo, OrmMappingAttribute>> EagerFields { get { return _eagerFields; } }

        public IList<Tuple<FieldInfo, OrmMappingAttribute>> FetchedFields { get { return _fetchedFields; } }

        public IDictionary<Type, Tuple<FieldInfo, OrmMappingAttribute>> MtMProperties { get { return _mtmProperties; } }

        public virtual bool IsReadOnly { get { return false; } }

        /// <summary>
        /// True once bindEvents ran, so changes of the many-to-many collections create and delete
        /// mapping rows; false while a NoBinding change runs.
        /// </summary>
        public bool IsBinding { get; private set; }

        public bool Visited { get; set; }

        /// <summary>
        /// Each many-to-many field must already hold an INotifyCollectionChanged when this runs; a
        /// second call adds a second handler.
        /// </summary>
        protected void bindEvents()
        {
            foreach (var pair in _mtmProperties.Values)
            {
                // attr is read inside the loop so each handler captures its own field's attribute.
                var attr = (ManyToManyAttribute)pair.Item2;
                ((INotifyCollectionChanged)pair.Item1.GetValue(this)).CollectionChanged += (s, e) => onCollectionChanged(e, attr);
            }
            IsBinding = true;
        }

        private void onCollectionChanged(NotifyCollectionChangedEventArgs e, ManyToManyAttribute attr)
        {
            // While binding is off, as before bindEvents or inside changeNoBinding, collection
            // changes touch no mapping rows.
            if (!IsBinding)
                return;
            // A Reset (Clear) has no old items: the null list deletes every mapping row of this entity.
            if (e.OldItems != null || e.Action == NotifyCollectionChangedAction.Reset)
                _model.DeleteMapping(this, e.OldItems, attr);
            // A Replace carries both lists, so its old mappings are deleted before the new ones
            // are created.
            if (e.NewItems != null)
                _model.CreateMapping(this, e.NewItems, attr);
        }

        public void AddToCollNoBinding(FieldInfo info, object val)
        {
            changeNoBinding(info, list => list.Add(val));
        }

        public void ClearCollNoBinding(FieldInfo info)
        {
            changeNoBinding(info, list => list.Clear());
        }

        public void RemFromCollNoBinding(FieldInfo info, object val)
        {
            changeNoBinding(info, list => list.Remove(val));
        }

        private void changeNoBinding(FieldInfo info, Action<IList> change)
        {
            // The previous flag is restored in finally, so a throwing change, or a call before
            // bindEvents, leaves IsBinding as it was.
            bool binding = IsBinding;
            IsBinding = false;
            try
            {
                change((IList)info.GetValue(this));
            }
            finally
            {
                IsBinding = binding;
            }
            // Drops the field's first character to name the property, e.g. field _lift raises
            // lift; nothing is raised if the change throws.
            RaisePropertyChanged(info.Name.Substring(1));
        }

        /// <summary>
        /// Fetches a LAZY mapped field the first time it is read.
        /// </summary>
        protected void CheckLazy(string fieldName)
        {
            // Entities not yet accepted fetch nothing.
            if (!Accepted)
                return;
            foreach (var pair in _lazyFields)
            {
                // Fetching repeats on each read until the pair appears in _fetchedFields.
                if (pair.Item1.Name == fieldName && !_fetchedFields.Contains(pair))
                    _model.Fetch(this, pair);
            }
        }

        /// <summary>
        /// A mapped field's name ("_lift") stands for its column: the related entity is written as
        /// its id, null as 0.
        /// </summary>
        protected override void UpdateColumn(string name, object value)
        {
            // E.g. setting _lift to an entity with Id 7 writes 7 under the attribute's column
            // name, and null writes 0.
            if (name.StartsWith("_"))
            {
                var fi = typeof(TEntity).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                name = ((OrmMappingAttribute)Attribute.GetCustomAttribute(fi, typeof(OrmMappingAttribute))).ColumnName;
                value = value == null ? 0u : ((IEntityBase)value).Id;
            }
            base.UpdateColumn(name, value);
        }

        protected string GetStringColumnValue(byte[] value)
        {
            return ModelMapper.GetEncodedString(value);
        }

        public void UpdateSimpleProperties()
        {
            // Raises a notice for every public field of the row type, so bindings reread each
            // simple column property.
            foreach (var fi in typeof(TRow).GetFields())
                RaisePropertyChanged(fi.Name);
        }

        public void RaisePropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }

        protected void OnPropertyChanged(string name)
        {
            RaisePropertyChanged(name);
        }

        private void onDataError(string column, string description)
        {
            string old;
            // TryGetValue leaves old null for an unknown column, so clearing an error that was
            // never set, or repeating the same text, raises nothing.
            _errors.TryGetValue(column, out old);
            if (old == description)
                return;
            if (description == null)
                _errors.Remove(column);
            else
                _errors[column] = description;
            RaisePropertyChanged(column);
        }

        public string Error
        {
            // Joins all current errors with newlines, so two messages come out on two lines; this
            // is null, not empty, when there are none.
            get { return _errors.Count == 0 ? null : string.Join("\n", _errors.Values); }
        }

        public string this[string columnName]
        {
            get
            {
                string error;
                // A column without an error gives null.
                _errors.TryGetValue(columnName, out error);
                return error;
            }
        }
    }
}
