/*
 * Holds the rules for one column (uniqueness, reference target, length range, mask and type), the
 * same facts the field attributes in Attributes carry.
 */
using System;
using pclibCS.Database.Cache.Attributes;
using static pclibCS.Generated.GeneratedTables;

namespace pclibCS.Database.Cache
{
    class ColumnInfo
    {
        public bool IsUnique;
        public bool IsReference;
        public bool IsForeignKey;
        public GenTABLE_TYPE? ReferencedTableId;
        public int MaxLength;
        public int MinLength;
        public Type ColType;
        public string Mask;

        public ColumnInfo(Type colType)
        {
            IsUnique = false;
            IsReference = false;
            IsForeignKey = false;

            // The default range runs from 0 to int.MaxValue, the widest an int allows, until
            // length limits are set.
            MaxLength = int.MaxValue;
            // Stays null until the column is given a table to refer to.
            ReferencedTableId = null;
            MinLength = 0;

            ColType = colType;
            Mask = null;
        }
    }
}
