/*
 * Compares filter entries by group object identity and checked state, so two entries are equal
 * only when they hold the very same group instance and the same IsChecked value.
 */
using serverModelLib.Model;
using System.Collections.Generic;

namespace ServerViewModelLib
{
    public class FilterLiftGroupComparer : IEqualityComparer<FilterLiftGroup>
    {
        public bool Equals(FilterLiftGroup x, FilterLiftGroup y)
        {
            if (x == null || y == null)
                return false;

            if ((object)x.Group != (object)y.Group || x.IsChecked != y.IsChecked)
                return false;

            return true;
        }

        public int GetHashCode(FilterLiftGroup obj)
        {
            if (obj == null)
                return 0;

            return (obj.IsChecked.GetHashCode() ^ (obj.Group == null ? 0.GetHashCode() : obj.Group.GetHashCode()));
        }
    }
}
