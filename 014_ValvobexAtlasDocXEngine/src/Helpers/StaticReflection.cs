using System;
using System.Linq.Expressions;

namespace Valvobex.Atlas.DocXEngine.Helpers
{
    /// <summary>
    /// Helper functions to simplify reading of member name.
    /// </summary>
    public static class StaticReflection
    {
        /// <summary>
        /// GetMemberName extension method overload to reflect over a member's name using an instance reference.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <param name="instance">The instance.</param>
        /// <param name="expression">The expression.</param>
        /// <returns>The name of the member.</returns>
        public static string GetMemberName<T>(this T instance, Expression<Func<T, object>> expression)
        {
            return GetMemberName(expression);
        }

        /// <summary>
        /// GetMemberName extension method overload to reflect over a member's name using a Type and no instance reference.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <returns>The name of the member.</returns>
        public static string GetMemberName<T>(Expression<Func<T, object>> expression)
        {
            if (expression == null)
                throw new ArgumentException("The expression cannot be null.");

            return GetMemberName(expression.Body);
        }

        /// <summary>
        /// GetMemberName extension method overload to reflect over a member's name using an instance reference.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <param name="instance">The instance.</param>
        /// <param name="expression">The expression.</param>
        /// <returns>The name of the member.</returns>
        public static string GetMemberName<T>(this T instance, Expression<Action<T>> expression)
        {
            return GetMemberName(expression);
        }

        /// <summary>
        /// GetMemberName extension method overload to reflect over a member's name using a Type and no instance reference.
        /// </summary>
        /// <typeparam name="T">The type.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <returns>The name of the member.</returns>
        public static string GetMemberName<T>(Expression<Action<T>> expression)
        {
            if (expression == null)
                throw new ArgumentException("The expression cannot be null.");

            return GetMemberName(expression.Body);
        }

        /// <summary>
        /// A helper method to support the other methods in this helper class.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>The name of the member.</returns>
        private static string GetMemberName(Expression expression)
        {
            if (expression == null)
            {
                throw new ArgumentException("The expression cannot be null.");
            }
            else if (expression is MemberExpression)
            {
                // Field or property access, for example x => x.Name.
                var memberExpression = (MemberExpression)expression;
                return memberExpression.Member.Name;
            }
            else if (expression is MethodCallExpression)
            {
                // Method call, for example x => x.ToString(), gives the method name.
                var methodCallExpression = (MethodCallExpression)expression;
                return methodCallExpression.Method.Name;
            }
            else if (expression is UnaryExpression)
            {
                // Value-type members are boxed to object, which wraps them in a Convert node.
                var unaryExpression = (UnaryExpression)expression;
                return GetMemberName(unaryExpression);
            }

            throw new ArgumentException("Invalid expression");
        }

        /// <summary>
        /// A helper method that is specific for UnaryExpression support.
        /// </summary>
        /// <param name="unaryExpression">The unary expression.</param>
        /// <returns>The name of the member.</returns>
        private static string GetMemberName(UnaryExpression unaryExpression)
        {
            if (unaryExpression.Operand is MethodCallExpression)
            {
                var methodExpression = (MethodCallExpression)unaryExpression.Operand;
                return methodExpression.Method.Name;
            }

            // Throws InvalidCastException if the operand is neither a member access nor a method
            // call.
            return ((MemberExpression)unaryExpression.Operand).Member.Name;
        }
    }
}
