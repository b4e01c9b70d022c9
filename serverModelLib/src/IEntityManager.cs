/*
 * Declares the service that gives out one repository per entity type, resets and initialises
 * state, and coordinates undo-all through events and registered checks.
 */
using System;

namespace serverModelLib
{
    public interface IEntityManager
    {
        IEntityRepository<T> GetRepository<T>()
            where T : IEntityBase;

        event Action UndoAllOccured;
        event Action<IEntityBase> RowAccepted;

        void Reset();
        void Init();

        void UndoAll();
        bool CanUndoAll();
        void RegisterCanUndoAllFunc(Func<bool> func);
        void GetEntity(IEntityBase entity);
    }
}
