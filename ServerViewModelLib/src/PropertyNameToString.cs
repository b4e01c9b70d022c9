/*
 * Returns the member name from a lambda, so () => Foo gives "Foo". A body that is not a member
 * access throws an InvalidCastException.
 */
using System;
using System.Linq.Expressions;

namespace ServerViewModelLib
{
    public class PropertyNameToString
    {
        public static string
        GetPropertyNameOf<T>(Expression<Func<T>> expr)
        {
            return ((MemberExpression)expr.Body).Member.Name;
        }
    }
}
