/*
 * Attaches a mask string to a field, stored as given without checking.
 */
using System;

namespace pclibCS.Database.Cache.Attributes
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true)] 
    class StringMaskAttribute : Attribute
    {
        public String Mask { get; set; }

        public StringMaskAttribute(string mask)
        {
            Mask = mask;
        }
    }
}
