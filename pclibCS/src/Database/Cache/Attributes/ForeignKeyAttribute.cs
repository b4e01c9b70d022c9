/*
 * Marks a field as a foreign key, storing the target table id exactly as ReferenceAttribute does.
 */
using System;
using static pclibCS.Generated.GeneratedTables;

namespace pclibCS.Database.Cache.Attributes
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true)] 
    public class ForeignKeyAttribute : ReferenceAttribute
    {
        public ForeignKeyAttribute(GenTABLE_TYPE tableId)
            : base(tableId)
        {
        }
    }
}
