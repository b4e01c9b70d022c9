/*
 * Treats two Lift wrappers as equal when their LiftEntity objects are equal, so LINQ set
 * operations match lifts by entity.
 */
using System.Collections.Generic;

namespace ServerViewModelLib
{
    public class LiftComparer : IEqualityComparer<Lift>
    {
        public bool Equals(Lift x, Lift y)
        {
            // A null argument is never equal, not even to another null.
            if (x == null || y == null)
            {
                return false;
            }

            if (!x.LiftEntity.Equals(y.LiftEntity))
            {
                return false;
            }

            return true;
        }

        public int GetHashCode(Lift obj)
        {
            //Check whether the object is null
            if (obj == null)
            {
                return 0;
            }

            // Get hash code for the LiftEntity field
            return obj.LiftEntity.GetHashCode();
        }
    }
}
