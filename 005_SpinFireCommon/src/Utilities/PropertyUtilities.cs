/*
 * Builds PropertyChangedEventArgs from a lambda such as () => Name, taking the name from its
 * member; a non-member body throws InvalidCastException, and a field gives a null name.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace SpinFire.Common.Utilities
{
    public static class PropertyUtilities
    {
        public static PropertyChangedEventArgs ToPropertyChangedEventArgs<T>(this Expression<Func<T>> property)
        {
            return new PropertyChangedEventArgs((((MemberExpression)property.Body).Member as PropertyInfo)?.Name);
        }
    }
}
