/*
 * Marks a field with a table constraint and keeps only whether that constraint is unique.
 */
using System;
using static pclibCS.Generated.GeneratedTables;

namespace pclibCS.Database.Cache.Attributes
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true)] 
    class ConstraintAttribute : Attribute
    {
        public bool IsUnique { get; set; }

        public ConstraintAttribute(GenCONSTRAINT constraint)
        {
            GenCONSTRAINT constraintEnum = (GenCONSTRAINT)constraint;
            // The bit of value 4 decides: 6 gives true (6 & 4 = 4), 3 gives false (3 & 4 = 0).
            IsUnique = ((int)constraintEnum & 4) > 0;
        }
    }
}
