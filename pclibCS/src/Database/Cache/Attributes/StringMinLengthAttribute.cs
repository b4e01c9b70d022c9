/*
 * Attaches a minimum string length to a field, kept exactly as passed, with no validation.
 */
using System;

namespace pclibCS.Database.Cache.Attributes
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    class StringMinLengthAttribute : Attribute
    {
        public int Length { get; set; }

        public StringMinLengthAttribute(int length)
        {
            Length = length;
        }
    }
}
