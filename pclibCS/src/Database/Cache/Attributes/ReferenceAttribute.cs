/*
 * Marks a field as referring to rows of another table, keeping that table's id in TableId, which
 * stays settable after construction.
 */
using System;
using static pclibCS.Generated.GeneratedTables;

namespace pclibCS.Database.Cache.Attributes
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public class ReferenceAttribute : Attribute
    {
        public GenTABLE_TYPE TableId { get; set; }

        public ReferenceAttribute(GenTABLE_TYPE tableId)
        {
            TableId = tableId;
        }
    }
}
