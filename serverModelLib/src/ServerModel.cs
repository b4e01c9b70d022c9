/*
 * Keeps in-memory entity collections in step with the row events a ModelMapper raises, and links
 * entities to each other through many-to-one fields and many-to-many collections backed by mapping
 * tables. The constructor builds one repository per model type and one collection per row type.
 * The mapper's created, updated, deleted and error events then add, refresh or remove the model
 * entities that wrap those rows. Fetch resolves relation fields straight away when the target is
 * already loaded; otherwise it parks RelEdge records in mappingQueue and the entity's unresolved
 * many-to-one edges in mappingDoneCheckQueue. Update consumes those edges when a target arrives
 * and adds a waiting entity to its collection once nothing is missing, while doBfs settles
 * entities that wait on each other in a cycle. Reset clears all of this state and sets a flag that
 * makes the handlers and Update do nothing until Init.
 */
using System;
using System.Collections.Generic;
using pclibCS;
using pclibCS.Database.Model;
using static pclibCS.Generated.GeneratedTables;
using pclibCS.Database;
using System.Linq;
using System.Reflection;
using NLog;
using System.Collections;

namespace serverModelLib {
  public class ServerModel : IEntityManager {
    /// <summary>
    /// Column key in mappingQueue for edges that wait on a target entity's own id: many-to-one
    /// fields, plus mapping edges that Update forwards once the mapping row is known.
    /// </summary>
    private const string ID_STRING = "Id";

    private ModelMapper _mapper;

    /// <summary>
    /// Keyed by row type, which is the value of a model type's static RowType field; each value is
    /// an IModelCollectionBase stored as object.
    /// </summary>
    private Dictionary<Type, object> _collections;
    private List<Func<bool>> _canUndoAll;

    /// <summary>
    /// Keyed by model type; each value is an EntityRepository of that type, built once in the
    /// constructor and kept across Reset.
    /// </summary>
    private IDictionary<Type, object> repos; 

    /// <summary>
    /// Row type to entity id to the entity and the many-to-one edges it still waits for. Fetch adds
    /// entries, and a deleted row drops its own entry.
    /// </summary>
    private IDictionary<Type, IDictionary<uint, DoneCheckQueuItem>> mappingDoneCheckQueue;
    /// <summary>
    /// Keyed by the type being waited on, then by a column name. Each tuple holds the other column
    /// name (null for the "Id" key) and a map from that column's value to the edges waiting for it.
    /// </summary>
    private IDictionary<Type, IDictionary<string, Tuple<string, IDictionary<uint, ICollection<RelEdge>>>>> mappingQueue;
    /// <summary>
    /// Mapping table type to column name to (inverse column name, owner id to owner edge);
    /// UpdateAfterRemove reads it to unlink the far entity when a mapping row disappears.
    /// </summary>
    private IDictionary<Type, IDictionary<string, Tuple<string, IDictionary<uint, RelEdge>>>> mappingRemoveQueue; 

    /// <summary>
    /// Row type to whether a full read was already requested, so GetEntityCollection starts GetAll
    /// at most once per type until the next Reset.
    /// </summary>
    private Dictionary<Type, bool> _userWanted;

    public event Action UndoAllOccured;

    private static Logger logger = LogManager.GetCurrentClassLogger();

    public event Action<IEntityBase> RowAccepted;

    /// <summary>
    /// While true, the created, updated and deleted handlers and Update return at once; Reset sets
    /// it and only Init clears it.
    /// </summary>
    private bool _reseted;

    /// <summary>
    /// The flag is set before anything is cleared, so handlers that run during the rebuild ignore
    /// events. SetCollections then recreates empty collections and sets every _userWanted entry
    /// back to false, so the next collection access reads again. Repositories and undo funcs are
    /// kept.
    /// </summary>
    public void Reset() {
      _reseted = true;
      _collections.Clear();
      mappingDoneCheckQueue.Clear();
      mappingQueue.Clear();
      mappingRemoveQueue.Clear();
      SetCollections();
    }

    /// <summary>
    /// Must follow Reset before row events are processed again, because it clears the flag that
    /// mutes the handlers.
    /// </summary>
    public void Init() {
      _reseted = false;
      _mapper.Init();
    }

    /// <summary>
    /// Stops at the first func that returns true; with none registered the result is false.
    /// </summary>
    public bool CanUndoAll() {
      foreach (var func in _canUndoAll) {
        if (func()) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Only raises the event; any actual undoing is left to its subscribers.
    /// </summary>
    public void UndoAll() {
      if (UndoAllOccured != null) {
        UndoAllOccured();
      }
    }

    /// <summary>
    /// registers a func, that indicates, whether it is possible to undo all changes.
    /// </summary>
    /// <param name="func"></param>
    public void RegisterCanUndoAllFunc(Func<bool> func) {
      _canUndoAll.Add(func);
    }

    /// <summary>
    /// The argument is a model type, and its static RowType field gives the collection key. The
    /// collection is fetched before the first-use read is started, and that same object is
    /// returned. A row type unknown to SetCollections makes the _userWanted indexer throw
    /// KeyNotFoundException.
    /// </summary>
    public IModelCollectionBase GetEntityCollection(Type type) {
      var baseType = (Type)type.GetField("RowType").GetValue(null);
      object ret = null;
      _collections.TryGetValue(baseType, out ret);
      if (!_userWanted[baseType]) {
        _userWanted[baseType] = true;
        GetAll(baseType);
      }
      return (IModelCollectionBase)ret;
    }

    /// <summary>
    /// The cast is only valid for types the constructor registered; any other T throws
    /// KeyNotFoundException.
    /// </summary>
    public IEntityRepository<T> GetRepository<T>() where T : IEntityBase {
      return ((IEntityRepository<T>)repos[typeof(T)]);
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="mapper">database mapper object</param>
    public ServerModel(ModelMapper mapper) {
      // The mapper handlers are subscribed before the queues are created, and SetCollections runs
      // last so the collection and _userWanted maps exist before any lookup.
      if (mapper == null)
        throw new ArgumentNullException("mapper");
      _mapper = mapper;
      _reseted = false;
      _collections = new Dictionary<Type, object>();
      _canUndoAll = new List<Func<bool>>();
      _mapper.RowCreated += _mapper_RowCreated;
      _mapper.RowDeleted += _mapper_RowDeleted;
      _mapper.RowUpdated += _mapper_RowUpdated;
      _mapper.RowError += mapper_RowError;

      mappingDoneCheckQueue = new Dictionary<Type, IDictionary<uint, DoneCheckQueuItem>>();
      mappingQueue = new Dictionary<Type, IDictionary<string, Tuple<string, IDictionary<uint, ICollection<RelEdge>>>>>();
      mappingRemoveQueue = new Dictionary<Type, IDictionary<string, Tuple<string, IDictionary<uint, RelEdge>>>>();

      _userWanted = new Dictionary<Type, bool>();
      repos = new Dictionary<Type, object>();

      // Every type in this assembly whose namespace contains ".Model" gets an
      // EntityRepository<type> constructed with this model and the mapper.
      foreach (var type in Assembly.GetExecutingAssembly().GetTypes().Where(t => t.Namespace.Contains(".Model"))) {
        repos[type] = Activator.CreateInstance(typeof(EntityRepository<>).MakeGenericType(type), new object[] { this, _mapper });
      }
      SetCollections();
    }

    private void _mapper_RowRead(pclibCS.Generated.GeneratedTables.GenTableBase obj) {
    }

    /// <summary>
    /// Updates only rows already wrapped by an entity in their collection; others are ignored.
    /// After SwitchRow installs the new row, Update links anything waiting on this entity. Then
    /// only the fetched many-to-one fields whose name without its first character equals the
    /// changed column are re-resolved, with addToColl false because the entity is already listed; a
    /// field "_Parent" matches column "Parent". The column's data error is cleared before the
    /// change notification.
    /// </summary>
    private void _mapper_RowUpdated(pclibCS.Generated.GeneratedTables.GenTableBase obj, string column) {
      if (_reseted) {
        return;
      }

      object ret = null;
      _collections.TryGetValue(obj.GetType(), out ret);
      IEntityBase ent = ((IModelCollectionBase)ret).GetRow(obj) as IEntityBase;
      if (ent == null) {
        return;
      }

      ent.SwitchRow(obj);
      logger.Trace("updated entity {0}:{1}", ent.GetType().Name, ent.Id);
      Update(ent);
      Fetch(ent, ent.FetchedFields.Where(t => t.Item2 is ManyToOneAttribute && t.Item1.Name.Substring(1) == column).ToList(), false);

      ent.OnDataError(column, null);

      ent.RaisePropertyChanged(column);
    }

    /// <summary>
    /// The model object built here is a fresh wrapper used only for its type and id, after the
    /// collection entry has already been removed. If it is a mapping row, UpdateAfterRemove
    /// detaches the linked entities.
    /// </summary>
    private void _mapper_RowDeleted(pclibCS.Generated.GeneratedTables.GenTableBase obj) {
      if (_reseted) {
        return;
      }

      object ret = null;
      _collections.TryGetValue(obj.GetType(), out ret);
      ((IModelCollectionBase)ret).RemoveRow(obj);
      var ent = CreateModelObject(obj);
      logger.Trace("server deleted entity {0}:{1}", ent.GetType().Name, ent.Id);
      UpdateAfterRemove(ent);

      // remove from dependency checks list if row is being deleted
      if (mappingDoneCheckQueue.ContainsKey(ent.GetRow().GetType())) {
        mappingDoneCheckQueue[ent.GetRow().GetType()].Remove(ent.Id);
      }
    }

    /// <summary>
    /// Update runs before the entity is listed, so entities already waiting on this id get their
    /// field or collection set first.
    /// </summary>
    private void _mapper_RowCreated(pclibCS.Generated.GeneratedTables.GenTableBase obj) {
      if (_reseted) {
        return;
      }

      object ret = null;
      _collections.TryGetValue(obj.GetType(), out ret);
      var ent = CreateModelObject(obj);
      logger.Trace("server created entity {0}:{1}", ent.GetType().Name, ent.Id);

      Update(ent);

      // the ini row need to be accepted first, so add it to the collection here, if there are no eager fields and all collections were updated.
      if (ent.EagerFields.Count == 0) {
        ((IModelCollectionBase)ret).AddItem(ent);
      } else {
        // With addToColl true, Fetch adds the entity to its collection only once all many-to-one
        // targets are resolved.
        Fetch(ent, ent.EagerFields);
      }
    }

    /// <summary>
    /// Routes a mapper error to the wrapping entity, if any. Unlike the other handlers, it does not
    /// check the reset flag.
    /// </summary>
    private void mapper_RowError(GenTableBase obj, string name, string desc) {
      object ret = null;
      this._collections.TryGetValue(obj.GetType(), out ret);
      IModelBase modelRow = ((IModelCollectionBase)ret).GetRow(obj);
      if (modelRow == null) {
        return;
      }
      modelRow.OnDataError(name, desc);
    }

    /// <summary>
    /// Get-or-create for the column map of one type in mappingQueue; the map is added to the queue
    /// before it is returned.
    /// </summary>
    private IDictionary<string, Tuple<string, IDictionary<uint, ICollection<RelEdge>>>> getColNametoTupleDict(Type type) {
      IDictionary<string, Tuple<string, IDictionary<uint, ICollection<RelEdge>>>> colNametoTupleDict;
      if (!mappingQueue.TryGetValue(type, out colNametoTupleDict)) {
        colNametoTupleDict = new Dictionary<string, Tuple<string, IDictionary<uint, ICollection<RelEdge>>>>();
        mappingQueue[type] = colNametoTupleDict;
      }
      return colNametoTupleDict;
    }

    #region IEntityManager Member

    /// <summary>
    /// Attached by AcceptRow after a failed accept, so it fires on the next column update. It
    /// detaches itself first, making it one-shot, and then retries, and AcceptRow attaches it again
    /// if the retry fails too.
    /// </summary>
    private void onUpdateBeforeAccept(IModelBase row, string property, object value) {
      IEntityBase ent = ((IEntityBase)row);
      ent.UpdateColumnBeforeAccept -= onUpdateBeforeAccept;
      AcceptRow(ent);
    }

    /// <summary>
    /// Every type whose full name starts with "serverModelLib.Model" gets an empty collection under
    /// its RowType key and is marked as not yet read.
    /// </summary>
    private void SetCollections() {
      Assembly assembly = Assembly.GetAssembly(this.GetType());
      
      foreach (Type t in assembly.GetTypes().Where((t) => t.ToString().StartsWith("serverModelLib.Model"))) {
        var coll = (IModelCollectionBase)ModelCollectionBase<IEntityBase>.CreateInstance(t);

        Type rowType = (Type)t.GetField("RowType").GetValue(null);
        _collections[rowType] = coll;
        _userWanted[rowType] = false;
      }
    }

    /// <summary>
    /// On failure the handler is removed before it is added, so repeated failed accepts leave
    /// exactly one subscription. On success RowAccepted is raised first, then the collection is
    /// created if missing, and the row is added.
    /// </summary>
    public bool AcceptRow(IEntityBase row) {
      if (row == null) {
        throw new ArgumentNullException("row");
      }
      if (!row.AcceptRow()) {
        row.UpdateColumnBeforeAccept -= onUpdateBeforeAccept;
        row.UpdateColumnBeforeAccept += onUpdateBeforeAccept;
        return false;
      }
      if (RowAccepted != null) {
        RowAccepted(row);
      }
      object entityCollection;
      if (!_collections.TryGetValue(row.GetRow().GetType(), out entityCollection)) {
        entityCollection = ModelCollectionBase< IEntityBase >.CreateInstance(row.GetType());
        _collections[row.GetRow().GetType()] = entityCollection;
      }

      ((IModelCollectionBase)entityCollection).AddItem(row);
      return true;
    }

    /// <summary>
    /// The rows passed to ReadDone are discarded there.
    /// </summary>
    public void GetAll(Type rowType) {
      _mapper.Read(ReadDone, rowType);
    }

    public void GetEntity(IEntityBase row) {
      _mapper.Read(ReadDone, row.GetRow().GetType(), row.Id, true);
    }

    private void ReadDone(GenTableBase[] rows) {
    }

    /// <summary>
    /// A null instance does nothing. Each many-to-many list is first copied and then emptied
    /// element by element, because removing while enumerating the same list would break the
    /// enumeration. Accepted rows are deleted through the mapper; a row never accepted is reported
    /// as a cancelled new row instead.
    /// </summary>
    public void Delete(IEntityBase instance) {
      if (instance == null) {
        return;
      }
      var entityCollection = (IModelCollectionBase)_collections[instance.GetRow().GetType()];
      
      foreach (var tuple in instance.MtMProperties.Values) {
        dynamic list = Utils.DynamicCast(tuple.Item1.GetValue(instance), tuple.Item1.FieldType);
        dynamic copy = Utils.DynamicCast(Activator.CreateInstance(list.GetType()), list.GetType());
        foreach (IEntityBase obj in list) {
          copy.Add(Utils.DynamicCast(obj, obj.GetType()));
        }
        foreach (var obj in copy) {
          list.Remove(obj);
        }
      }
      entityCollection.RemoveItem(instance);

      logger.Trace("deleted entity {0}:{1}", instance.GetType().Name, instance.Id);

      if (instance.Accepted) {
        _mapper.Delete(instance);
      } else {
        _mapper.NewRowCanceledByUser();
      }
    }

    #endregion

    private void InitCollections() {
    }

    /// <summary>
    /// The collection for the row type supplies the model class, which is built through its
    /// non-public constructor taking (model, mapper, row); a row type without a collection throws
    /// KeyNotFoundException.
    /// </summary>
    private IEntityBase CreateModelObject(GenTableBase row) {
      var modelType = ((IModelCollectionBase)_collections[row.GetType()]).GetItemType();
      var ret = (IEntityBase)Activator.CreateInstance(modelType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this, _mapper, row }, null);
      return ret;
    }

    /// <summary>
    /// Requires a non-empty list, since the inverse field is looked up on the first element's type.
    /// For each target a mapping entity is built with its column set to the owner id and its
    /// inverse column set to the target id, then accepted. The owner is added to the target's
    /// inverse field without triggering bindings.
    /// </summary>
    internal void CreateMapping(IEntityBase entity, IList iList, ManyToManyAttribute attr) {
      var columnProperty = attr.MappingTableType.GetProperty(attr.ColumnName);
      var invColumnProperty = attr.MappingTableType.GetProperty(attr.InverseColumnName);

      var invColumnField = iList[0].GetType().GetField(attr.InverseFieldName, BindingFlags.NonPublic | BindingFlags.Instance);
      foreach (IEntityBase toMapEntity in iList) {
        var mappingEntity = Activator.CreateInstance(attr.MappingTableType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this, _mapper }, null);
        columnProperty.SetValue(mappingEntity, entity.Id, null);
        invColumnProperty.SetValue(mappingEntity, toMapEntity.Id, null);
        this.AcceptRow((IEntityBase)mappingEntity);
        if (invColumnField != null) {
          toMapEntity.AddToCollNoBinding(invColumnField, entity);
        }
      }
    }

    /// <summary>
    /// A null list removes every mapping row whose column equals the owner id. Otherwise, for each
    /// target only the first mapping row matching both ids is taken, and the owner is dropped from
    /// the target's inverse field.
    /// </summary>
    internal void DeleteMapping(IEntityBase entity, IList iList, ManyToManyAttribute attr) {
      var columnProperty = attr.MappingTableType.GetProperty(attr.ColumnName);
      var invColumnProperty = attr.MappingTableType.GetProperty(attr.InverseColumnName);
      var rowType = (Type)attr.MappingTableType.GetField("RowType").GetValue(null);
      var collToDel = new List<IEntityBase>();
      if (iList == null) {
        foreach (IEntityBase ent in (IModelCollectionBase)this._collections[rowType]) {
          if (entity.Id == (uint)columnProperty.GetValue(ent, null)) {
            collToDel.Add(ent);
          }
        }
      } else {
        var invColumnField = iList[0].GetType().GetField(attr.InverseFieldName, BindingFlags.NonPublic | BindingFlags.Instance);

        IEnumerable<dynamic> collection = Utils.DynamicCast(this._collections[rowType], typeof(ModelCollectionBase<>).MakeGenericType(attr.MappingTableType));

        var getterType = typeof(Func<,>).MakeGenericType(attr.MappingTableType, columnProperty.PropertyType);
        // A typed delegate for the column getter, so the comparison with entity.Id uses the
        // property's own type rather than a boxed object.
        dynamic getter = Utils.DynamicCast(Delegate.CreateDelegate(getterType, columnProperty.GetGetMethod()), getterType);

        foreach (IEntityBase toMapEntity in iList) {
          foreach (var mappedEntity in collection) {
            if (entity.Id == getter(mappedEntity) && toMapEntity.Id == (uint)invColumnProperty.GetValue(mappedEntity, null)) {
              collToDel.Add(mappedEntity);
              break;
            }
          }
          if (invColumnField != null) {
            toMapEntity.RemFromCollNoBinding(invColumnField, entity);
            logger.Trace("MtM (OtM) relationship deleted {0}:{1} xx=> {2}:{3}", toMapEntity.GetType().Name, toMapEntity.Id, entity.GetType().Name, entity.Id);
          }
        }
      }
      // Deletion waits until both loops end, because Delete changes the collection that was being
      // enumerated.
      foreach (IEntityBase ent in collToDel) {
        this.Delete(ent);
      }
    }

    #region off

    internal void Fetch(IEntityBase ent, ICollection<Tuple<FieldInfo, OrmMappingAttribute>> fieldsData) {
      Fetch(ent, fieldsData, true);
    }

    /// <summary>
    /// Recording the field in FetchedFields lets a later row update re-resolve it; the entity is
    /// not re-added to its collection.
    /// </summary>
    internal void Fetch(IEntityBase ent, Tuple<FieldInfo, OrmMappingAttribute> fieldData) {
      // add to fetch again!
      ent.FetchedFields.Add(fieldData);
      Fetch(ent, new List<Tuple<FieldInfo, OrmMappingAttribute>>() { fieldData }, false);
    }

    /// <summary>
    /// checks dependencies, if ready, fo an Add operation on the collection.
    /// </summary>
    /// <param name="ent"></param>
    /// <param name="fieldsData"></param>
    internal void Fetch(IEntityBase ent, ICollection<Tuple<FieldInfo, OrmMappingAttribute>> fieldsData, bool addToColl) {
      // Each field in fieldsData is resolved now if its target is loaded; otherwise its edge is
      // queued. Example: a many-to-one field holding id 7 with no entity 7 loaded yields a missing
      // edge (target row type, 7), plus an entry under mappingQueue[target type]["Id"][7]. When
      // entity 7 is created, Update sets the field, removes that edge, and with none left adds
      // this entity to its collection.
      IDictionary<uint, DoneCheckQueuItem> valueToDoneCheckQueuItemDict;
      if (!mappingDoneCheckQueue.TryGetValue(ent.GetRow().GetType(), out valueToDoneCheckQueuItemDict)) {
        valueToDoneCheckQueuItemDict = new Dictionary<uint, DoneCheckQueuItem>();
        mappingDoneCheckQueue[ent.GetRow().GetType()] = valueToDoneCheckQueuItemDict;
      }

      List<RelEdge> missingRels = new List<RelEdge>();
      foreach (var pair in fieldsData) {
        uint val;
        Type type;
        ManyToManyAttribute ownerAttr = null;
        // generate dependencies
        // ManyToOne
        if (pair.Item2 is ManyToOneAttribute) {
          // The foreign key is read from the row's public field named by the attribute and must be
          // a uint.
          val = (uint)ent.GetRow().GetType().GetField(pair.Item2.ColumnName).GetValue(ent.GetRow());
          // A zero key means no reference, so the field is cleared and nothing is queued.
          if (val == 0) {
            pair.Item1.SetValue(ent, null);
            ent.RaisePropertyChanged(pair.Item1.Name.Substring(1));
            continue;
          }
          // if ready, set directly OR do not await collection to be done...
          type = pair.Item1.FieldType;
          // Getting the target collection also starts its first full read if none was requested
          // yet.
          IEnumerable<dynamic> collection = Utils.DynamicCast(GetEntityCollection(type), typeof(ModelCollectionBase<>).MakeGenericType(type));
          if (collection != null) {
            var entValues = collection.FirstOrDefault(e => e.Id == val);
            if (entValues != null) {
              pair.Item1.SetValue(ent, entValues);
              logger.Trace("MtO relation created {0}:{1} => {2}:{3}", ent.GetType().Name, ent.Id, entValues.GetType().Name, entValues.Id);
              ent.RaisePropertyChanged(pair.Item1.Name.Substring(1));
              continue;
            }
          }
          // Only an unresolved reference reaches here; the resolved and zero cases skip both
          // missingRels and the queue below.
          var rowType = (Type)type.GetField("RowType").GetValue(null);
          missingRels.Add(new RelEdge(rowType, val, pair.Item1, pair.Item2));
        } else {
          // Many-to-many fields never add to missingRels, so they never hold back adding the
          // entity to its collection.
          ownerAttr = (ManyToManyAttribute)pair.Item2;

          val = ent.Id;
          type = ownerAttr.MappingTableType;
          var invType = (Type)type.GetField("RowType").GetValue(null);

          IDictionary<string, Tuple<string, IDictionary<uint, RelEdge>>> colNameToTupleRemoveDict;
          if (!mappingRemoveQueue.TryGetValue(type, out colNameToTupleRemoveDict)) {
            colNameToTupleRemoveDict = new Dictionary<string, Tuple<string, IDictionary<uint, RelEdge>>>();
            mappingRemoveQueue[type] = colNameToTupleRemoveDict;
          }
          Tuple<string, IDictionary<uint, RelEdge>> removeVal;
          if (!colNameToTupleRemoveDict.TryGetValue(ownerAttr.ColumnName, out removeVal)) {
            removeVal = new Tuple<string, IDictionary<uint, RelEdge>>(ownerAttr.InverseColumnName, new Dictionary<uint, RelEdge>());
            colNameToTupleRemoveDict[ownerAttr.ColumnName] = removeVal;
          }
          // Registers the owner under the mapping table and column so UpdateAfterRemove can find
          // it when a mapping row is deleted.
          removeVal.Item2[ent.Id] = new RelEdge(ent.GetRow().GetType(), ent.Id, pair.Item1, ownerAttr);
          // The collection is emptied and rebuilt from mapping rows already loaded; later mapping
          // rows are linked by Update through the queue entry added below.
          ent.ClearCollNoBinding(pair.Item1);

          // if ready, set directly OR do not await collection to be done...
          if (this._collections.ContainsKey(invType)) {
            IEnumerable<dynamic> collection = Utils.DynamicCast(this._collections[invType], typeof(ModelCollectionBase<>).MakeGenericType(type));

            var elementType = pair.Item1.FieldType.GetGenericArguments()[0];
            IEnumerable<dynamic> collection2 = Utils.DynamicCast(GetEntityCollection(elementType), typeof(ModelCollectionBase<>).MakeGenericType(elementType));
            var columnProp = type.GetProperty(ownerAttr.ColumnName);
            var invColumnProp = type.GetProperty(ownerAttr.InverseColumnName);

            var getterType = typeof(Func<,>).MakeGenericType(type, columnProp.PropertyType);
            dynamic getter = Utils.DynamicCast(Delegate.CreateDelegate(getterType, columnProp.GetGetMethod()), getterType);
            // Target ids are the inverse column values of the mapping rows whose column equals
            // this owner's id; each loaded target with such an id is added once.
            IEnumerable<uint> eagerIds =
              from e in collection
              where ent.Id == getter(e)
              select (uint)invColumnProp.GetValue(e, null);

            foreach (var obj in collection2) {
              foreach (var id in eagerIds) {
                if (id == obj.Id) {
                  ent.AddToCollNoBinding(pair.Item1, obj);
                  logger.Trace("MtM (OtM) relation created {0}:{1} => {2}:{3}", ent.GetType().Name, ent.Id, obj.GetType().Name, obj.Id);
                  break;
                }
              }
            }
          }
        }

        Tuple<string, IDictionary<uint, ICollection<RelEdge>>> colNameTuple;
        var colNameDict = getColNametoTupleDict(type);
        // Many-to-one edges wait under "Id" with a null partner column. Many-to-many edges wait
        // under the owner column, with the inverse column kept so Update can find the target id.
        string inverseColumnName = ID_STRING;
        string columnName = null;
        if (ownerAttr != null) {
          inverseColumnName = ownerAttr.ColumnName;
          columnName = ownerAttr.InverseColumnName;
        }
        if (!colNameDict.TryGetValue(inverseColumnName, out colNameTuple)) {
          colNameTuple = new Tuple<string, IDictionary<uint, ICollection<RelEdge>>>(columnName, new Dictionary<uint, ICollection<RelEdge>>());
          colNameDict[inverseColumnName] = colNameTuple;
        }

        var idDict = colNameTuple.Item2;
        ICollection<RelEdge> onToCreateList;
        if (!idDict.TryGetValue(val, out onToCreateList)) {
          onToCreateList = new List<RelEdge>();
          idDict[val] = onToCreateList;
        }
        onToCreateList.Add(new RelEdge(ent.GetRow().GetType(), ent.Id, pair.Item1, pair.Item2));
        // Ensures the awaited type is being read, so the queued edge can eventually be met.
        GetEntityCollection(type);
      }
      // Replaces any earlier item for this id, so a re-fetch forgets previously missing edges.
      valueToDoneCheckQueuItemDict[ent.Id] = new DoneCheckQueuItem() {
        Entity = ent,
        MissingEdges = missingRels,
      };
      // none open dependencies, add directly
      if (missingRels.Count == 0) {
        if (addToColl) {
          var entityCollection = (IModelCollectionBase)_collections[ent.GetRow().GetType()];
          entityCollection.AddItem(ent);
          logger.Trace("all dependencies done for {0}:{1}", ent.GetType().Name, ent.Id);
          Update(ent);
        }
      } else {
        // Missing targets may themselves be waiting entities, so a circular dependency is checked
        // for.
        doBfs(ent);
      }
    }

    /// <summary>
    /// remove dependencies of mapping classes.
    /// </summary>
    /// <param name="ent"></param>
    private void UpdateAfterRemove(IEntityBase ent) {
      // The lookup uses the removed entity's model type, so only mapping table types registered by
      // Fetch match; for any other type nothing happens.
      IDictionary<string, Tuple<string, IDictionary<uint, RelEdge>>> colNameTupleRemoveDict;
      if (mappingRemoveQueue.TryGetValue(ent.GetType(), out colNameTupleRemoveDict)) {
        foreach (var colNameTuple in colNameTupleRemoveDict) {
          var inverseColumnName = colNameTuple.Value.Item1;
          var idDict = colNameTuple.Value.Item2;

          // The column value is the owner id and the inverse column value is the target id; the
          // target must still be in its collection and the owner in its own before the link is
          // removed.
          var val = ent.GetType().GetProperty(colNameTuple.Key).GetValue(ent, null);
          if (val != null) {
            if (idDict.TryGetValue((uint)val, out RelEdge onToCreate)) {
              var invProp = ent.GetType().GetProperty(inverseColumnName);
              var type = onToCreate.FieldInfo.FieldType.GetGenericArguments()[0];
              var id = (uint)invProp.GetValue(ent, null);
              var obj = GetEntityCollection(type).GetRow(id);
              if (obj != null) {
                if (this._collections.TryGetValue(onToCreate.RowType, out object coll)) {
                  var row = ((IModelCollectionBase)coll).GetRow(onToCreate.Id);
                  if (row != null) {
                    ((IEntityBase)row).RemFromCollNoBinding(onToCreate.FieldInfo, obj);
                    logger.Trace("MtM (OtM) relationship deleted {0}:{1} xx=> {2}:{3}", row.GetType().Name, ((IEntityBase)row).Id, obj.GetType().Name, ((IEntityBase)obj).Id);
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// update dependencies.
    /// </summary>
    /// <param name="ent"></param>
    private void Update(IEntityBase ent) {
      // Phase one handles keys that have a partner column, meaning ent is a mapping row: it links
      // each waiting owner to the target named by the inverse column. Phase two handles the "Id"
      // key, releasing entities waiting on ent itself.
      if (_reseted) {
        return;
      }
      if (mappingQueue.TryGetValue(ent.GetType(), out IDictionary<string, Tuple<string, IDictionary<uint, ICollection<RelEdge>>>> colNameToTupleDict)) {

        foreach (var pair in colNameToTupleDict) {
          Tuple<string, IDictionary<uint, ICollection<RelEdge>>> colNameTuple;
          var inverseColumnName = pair.Value.Item1;
          var colName = pair.Key;
          var idDict = pair.Value.Item2;
          if (inverseColumnName != null) {
            var val = ent.GetType().GetProperty(colName).GetValue(ent, null);
            if (val != null) {
              // Edges in this list are left in place after use, so later mapping rows for the same
              // owner still find them.
              if (idDict.TryGetValue((uint)val, out ICollection<RelEdge> onToCreateList) && onToCreateList.Count > 0) {
                var invProp = ent.GetType().GetProperty(inverseColumnName);
                var type = onToCreateList.First().FieldInfo.FieldType.GetGenericArguments()[0];
                var id = (uint)invProp.GetValue(ent, null);

                var colNameDict = getColNametoTupleDict(type);

                if (!colNameDict.TryGetValue(ID_STRING, out colNameTuple)) {
                  colNameTuple = new Tuple<string, IDictionary<uint, ICollection<RelEdge>>>(null, new Dictionary<uint, ICollection<RelEdge>>());
                  colNameDict[ID_STRING] = colNameTuple;
                }

                // An owner or target not yet available is parked under the target type's "Id" key,
                // so phase two adds the link when that target arrives.
                if (!colNameTuple.Item2.TryGetValue(id, out ICollection<RelEdge> onFetchList)) {
                  onFetchList = new List<RelEdge>();
                  colNameTuple.Item2[id] = onFetchList;
                }
                foreach (var relEdge in onToCreateList) {
                  IEntityBase obj1 = (IEntityBase)((IModelCollectionBase)_collections[relEdge.RowType]).GetRow(relEdge.Id);
                  if (obj1 == null) {
                    // try to get from done check queue
                    if (mappingDoneCheckQueue.TryGetValue(relEdge.RowType, out IDictionary<uint, DoneCheckQueuItem> idDict2) && idDict2.TryGetValue(relEdge.Id, out DoneCheckQueuItem doneItem)) {
                      // we found it
                      obj1 = doneItem.Entity;
                    }
                  }
                  var obj2 = GetEntityCollection(type).GetRow(id);
                  if (obj1 != null && obj2 != null) {
                    obj1.AddToCollNoBinding(relEdge.FieldInfo, obj2);
                    logger.Trace("MtM (OtM) relation created {0}:{1} => {2}:{3}", obj1.GetType().Name, obj1.Id, obj2.GetType().Name, ((IEntityBase)obj2).Id);
                  } else {
                    onFetchList.Add(relEdge);
                  }
                }
              }
            }
          }
        }

        // the created objects might have done all its dependencies, so tell the creator, that it may be ready
        if (ent.EagerFields.Count == 0 || (mappingDoneCheckQueue.TryGetValue(ent.GetRow().GetType(), out IDictionary<uint, DoneCheckQueuItem> idDict3) && idDict3.TryGetValue(ent.Id, out DoneCheckQueuItem entItem) && entItem.MissingRel == 0)) {
          if (colNameToTupleDict.TryGetValue(ID_STRING, out Tuple<string, IDictionary<uint, ICollection<RelEdge>>> colNameTuple2) && colNameTuple2.Item2.TryGetValue(ent.Id, out ICollection<RelEdge> edges)) {
            // Count is re-read each pass, so edges appended by nested Update calls are handled
            // before the list is cleared. The reset check stops the loop if a nested call caused a
            // reset.
            for (int i = 0; i < edges.Count; i++) {
              if (_reseted) {
                return;
              }
              var relEdge = edges.ElementAt(i);
              if (mappingDoneCheckQueue[relEdge.RowType].TryGetValue(relEdge.Id, out DoneCheckQueuItem queueItem)) {
                if (relEdge.Attribute is ManyToManyAttribute) {
                  queueItem.Entity.AddToCollNoBinding(relEdge.FieldInfo, ent);
                  logger.Trace("MtM (OtM) relation created {0}:{1} => {2}:{3}", queueItem.Entity.GetType().Name, queueItem.Entity.Id, ent.GetType().Name, ent.Id);
                } else {
                  relEdge.FieldInfo.SetValue(queueItem.Entity, ent);
                  // Edge equality compares only row type and id, so this bare edge removes the
                  // matching missing edge.
                  queueItem.RemoveEdge(new RelEdge(ent.GetRow().GetType(), ent.Id, null));
                  logger.Trace("MtO relation created {0}:{1} => {2}:{3}", queueItem.Entity.GetType().Name, queueItem.Entity.Id, ent.GetType().Name, ent.Id);
                  if (queueItem.MissingRel == 0) {
                    // A completed waiter is updated in turn so its own waiters are released, then
                    // listed if it is not in its collection yet.
                    Update(queueItem.Entity);
                    if (((IModelCollectionBase)_collections[queueItem.Entity.GetRow().GetType()]).GetRow(queueItem.Entity.Id) == null) {
                      ((IModelCollectionBase)_collections[queueItem.Entity.GetRow().GetType()]).AddItem(queueItem.Entity);
                    }
                    logger.Trace("all dependencies done for {0}:{1}", queueItem.Entity.GetType().Name, queueItem.Entity.Id);
                  } else {
                    doBfs(queueItem.Entity);
                  }
                }
              }
            }
            edges.Clear();
          }
        }
      }
    }

    /// <summary>
    /// Pairs a waiting entity with the many-to-one edges it still lacks; the entity counts as
    /// complete when MissingRel is zero.
    /// </summary>
    private class DoneCheckQueuItem {
      public IEntityBase Entity;

      public int MissingRel {
        get {
          return MissingEdges.Count;
        }
      }

      public void RemoveEdge(RelEdge edge) {
        MissingEdges.Remove(edge);
      }

      public IList<RelEdge> MissingEdges = new List<RelEdge>();
    }

    /// <summary>
    /// Walks breadth-first from the entity over its missing edges. The cycle counts as resolvable
    /// only if every target reached is itself a waiting entity in mappingDoneCheckQueue. A target
    /// absent there aborts the walk and leaves the entity waiting. The Visited flags stop repeat
    /// visits and are all cleared afterwards.
    /// </summary>
    private void doBfs(IEntityBase entity) {
      bool noResolve = false;
      var removeList = new List<IEntityBase>();
      LinkedList<IEntityBase> queue = new LinkedList<IEntityBase>();
      queue.AddLast(entity);
      while (queue.Count > 0) {
        var node = queue.First.Value;
        if (!node.Visited) {
          foreach (var relEdge in mappingDoneCheckQueue[node.GetRow().GetType()][node.Id].MissingEdges) {
            if (mappingDoneCheckQueue.TryGetValue(relEdge.RowType, out IDictionary<uint, DoneCheckQueuItem> idDict) && idDict.TryGetValue(relEdge.Id, out DoneCheckQueuItem entityItem)) {
              queue.AddLast(entityItem.Entity);
            } else {
              // Clearing the queue and setting noResolve ends the outer loop, because RemoveFirst
              // is then skipped on an empty queue.
              queue.Clear();
              noResolve = true;
              logger.Trace("could not resolve circular dependencies.");
              break;
            }
          }
          node.Visited = true;
          removeList.Add(node);
        }
        if (!noResolve) {
          queue.RemoveFirst();
        }
      }
      foreach (var it in removeList) {
        it.Visited = false;
      }
      if (noResolve) {
        return;
      }
      logger.Trace("circular dependency for {0}:{1} can be resolved", entity.GetType().Name, entity.Id);
      // Only the starting entity's fields are set from the waiting targets, and its own waiting
      // edges are removed from their "Id" lists. Update then releases the entities in the cycle
      // that wait on it.
      var list = mappingDoneCheckQueue[entity.GetRow().GetType()][entity.Id].MissingEdges;
      foreach (var relEdge in list) {
        IEntityBase obj = (mappingDoneCheckQueue[relEdge.RowType][relEdge.Id].Entity);
        relEdge.FieldInfo.SetValue(entity, obj);
        logger.Trace("MtO relation created {0}:{1} => {2}:{3}", entity.GetType().Name, entity.Id, obj.GetType().Name, obj.Id);
        mappingQueue[obj.GetType()][ID_STRING].Item2[obj.Id].Remove(new RelEdge(entity.GetRow().GetType(), entity.Id, null));
      }

      list.Clear();
      Update(entity);
      if (((IModelCollectionBase)_collections[entity.GetRow().GetType()]).GetRow(entity.Id) == null) {
        ((IModelCollectionBase)_collections[entity.GetRow().GetType()]).AddItem(entity);
      }
      logger.Trace("all dependencies done for {0}:{1}", entity.GetType().Name, entity.Id);
    }

    /// <summary>
    /// Names a row by row type and id; FieldInfo and Attribute say which field on the waiting side
    /// to fill. Equality and hashing use only row type and id.
    /// </summary>
    private class RelEdge {
      public Type RowType;
      public uint Id;
      public FieldInfo FieldInfo;
      public OrmMappingAttribute Attribute;

      public RelEdge(Type type, uint Id, FieldInfo fieldInfo, OrmMappingAttribute mTMAttr = null) {
        this.RowType = type;
        this.Id = Id;
        this.FieldInfo = fieldInfo;
        this.Attribute = mTMAttr;
      }

      public override bool Equals(object obj) {
        var edge = obj as RelEdge;
        if (edge == null)
          return false;
        return RowType.Equals(edge.RowType) && Id == edge.Id;
      }

      public override int GetHashCode() {
        return RowType.GetHashCode() * (int)Id;
      }

    }
    #endregion
  }
}
