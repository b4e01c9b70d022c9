/*
 * Declares what every entity exposes beyond the model base: a uint Id, property-change and
 * data-error notification, and reflection access to ORM-mapped fields and collections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using pclibCS.Database;
using pclibCS.Database.Model;
using NLog;

namespace serverModelLib
{
    public interface IEntityBase : IModelBase, INotifyPropertyChanged, IDataErrorInfo
    {
        uint Id { get; }

        /// <summary>
        /// Each entry pairs a reflected field with its mapping attribute, so a caller gets both the
        /// field and its column and fetch settings.
        /// </summary>
        IList<Tuple<FieldInfo, OrmMappingAttribute>> EagerFields { get; }
        IList<Tuple<FieldInfo, OrmMappingAttribute>> FetchedFields { get; }

        void AddToCollNoBinding(FieldInfo info, object val);
        void ClearCollNoBinding(FieldInfo info);
        void RemFromCollNoBinding(FieldInfo info, object val);

        bool IsBinding { get; }
        IDictionary<Type, Tuple<FieldInfo, OrmMappingAttribute>> MtMProperties { get; }
        void UpdateSimpleProperties();

        void RaisePropertyChanged(string name);

        bool IsReadOnly { get; }

        bool Visited { get; set; }
    }
}
