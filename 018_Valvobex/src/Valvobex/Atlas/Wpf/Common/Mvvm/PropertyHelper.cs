/*
 * Turns the body of a lambda into the name of the member it reads. Observable uses it for
 * PropertyChanged names and ListenOn uses it to pick which property to watch.
 */
using System;
using System.Linq.Expressions;

namespace Valvobex.Atlas.Wpf.Common.Mvvm
{
    public static class PropertyHelper
    {
        /// <summary>
        ///     Gets the name of the member in <c>() => Property</c>; a value-type property arrives wrapped in a Convert node.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }

            return GetMemberName(expression.Body);
        }

        internal static string GetMemberName(Expression body)
        {
            var unary = body as UnaryExpression;
            // A lambda typed to return object boxes a value-type member, so its body is wrapped in
            // a Convert node. For example, x => x.IsBusy for a bool property in ListenOn arrives
            // as Convert(x.IsBusy), and the wrapper is stripped here.
            if (unary != null && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                body = unary.Operand;
            }

            var member = body as MemberExpression;
            if (member == null)
            {
                // Method calls, constants and other bodies land here; the parameter name reported
                // is "expression" even when the caller is ListenOn.
                throw new ArgumentException("The expression must access a property.", "expression");
            }

            // Only the last member in a chain is returned, so () => a.B.C gives "C".
            return member.Member.Name;
        }
    }
}
