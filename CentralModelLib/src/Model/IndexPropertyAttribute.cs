using System;

namespace CentralModelLib.Model
{
    /// <summary>
    /// Marks a property that takes the value at Index of a row's values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IndexPropertyAttribute : Attribute
    {
        public IndexPropertyAttribute(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }
    }
}
