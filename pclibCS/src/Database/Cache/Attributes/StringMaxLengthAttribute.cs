/*
 * Attaches a maximum string length to a field, stored as given without range checks.
 */
using System;

namespace pclibCS.Database.Cache.Attributes
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    class StringMaxLengthAttribute : Attribute 
    {
        public int Length { get; set; }

        public StringMaxLengthAttribute(int length)
        {
            Length = length;
        }
    }
}
