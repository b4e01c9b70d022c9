/*
 * Defines the attributes that mark entity fields as ORM relations, carrying the column name, fetch
 * mode and, for many-to-many, the mapping table and inverse side.
 */
using System;
using NLog;
using pclibCS.Database.Model;
using pclibCS.Database;

namespace serverModelLib
{
    public enum FetchType
    {
        LAZY,
        EAGER
    }

    public class OrmAttribute : Attribute
    {
        public OrmAttribute()
        {
        }
    }

    /// <summary>
    /// Allowed only on fields and not inherited by derived classes; columnName is protected so each
    /// subclass constructor fills it in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    public abstract class OrmMappingAttribute : OrmAttribute
    {
        /// <summary>
        /// Unset, this is LAZY, the enum's first member and default value; ManyToManyAttribute
        /// keeps that default unless a named argument changes it.
        /// </summary>
        public FetchType FetchType { get; set; }

        protected OrmMappingAttribute()
        {

        }

        protected string columnName;
        public string ColumnName
        {
            get { return columnName; }
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    public class ManyToManyAttribute : OrmMappingAttribute
    {
        Type mappingTableType;
        public Type MappingTableType
        {
            get { return mappingTableType; }
        }

        string inverseColumnName;
        public string InverseColumnName
        {
            get { return inverseColumnName; }
        }

        string inverseFieldName;
        public string InverseFieldName
        {
            get { return inverseFieldName; }
        }

        public ManyToManyAttribute(Type mappingTableType, string columnName, string inverseColumnName,
            string inverseFieldName)
        {
            this.mappingTableType = mappingTableType;
            this.columnName = columnName;
            this.inverseColumnName = inverseColumnName;
            this.inverseFieldName = inverseFieldName;
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    public class ManyToOneAttribute : OrmMappingAttribute
    {
        /// <summary>
        /// Sets FetchType to EAGER, so a ManyToOne field is eager unless a named argument, applied
        /// after the constructor, sets LAZY.
        /// </summary>
        public ManyToOneAttribute(string columnName)
        {
            this.columnName = columnName;
            this.FetchType = FetchType.EAGER;
        }
    }
}
