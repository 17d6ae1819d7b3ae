using System;
using System.Linq.Expressions;

namespace SpinFire.Common.Utilities
{
    /// <summary>
    /// Names of members read from expressions, so property names in validation and attribute code
    /// follow renames (() => Name gives "Name").
    /// </summary>
    public static class ExpressionUtilities
    {
        /// <summary>
        /// The name of the property (or field) the expression reads.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            var body = propertyExpression.Body is UnaryExpression unary ? unary.Operand : propertyExpression.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
