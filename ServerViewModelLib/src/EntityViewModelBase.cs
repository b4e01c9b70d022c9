/*
 * Wraps a model entity for binding: the entity's property-change events are re-raised under the
 * same property names, and validation queries go to the entity's own IDataErrorInfo.
 */
using System.ComponentModel;
using AppLib;
using serverModelLib;

namespace ServerViewModelLib
{
    public class EntityViewModelBase : ViewModelBase, IDataErrorInfo
    {
        private readonly IEntityBase ent;
        public IEntityBase Entity { get { return ent; } }
        public bool Accepted;

        public EntityViewModelBase()
        {
        }

        /// <summary>
        /// The entity must implement INotifyPropertyChanged and IDataErrorInfo, or the casts here
        /// and in the indexer throw InvalidCastException.
        /// </summary>
        public EntityViewModelBase(IEntityBase ent)
        {
            this.ent = ent;
            ((INotifyPropertyChanged)ent).PropertyChanged += (sender, e) => OnPropertyChanged(e.PropertyName);
        }

        public string Error
        {
            get { return ((IDataErrorInfo)ent).Error; }
        }

        public string this[string columnName]
        {
            get { return ((IDataErrorInfo)ent)[columnName]; }
        }
    }
}
