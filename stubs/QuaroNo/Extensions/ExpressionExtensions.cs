// Stands in for the missing QuaroNo core library: reads which controller action a selector names.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace QuaroNo.Extensions
{
    public static class ExpressionExtensions
    {
        /// <summary>
        /// For a method group selector (x => x.Action) the compiler builds a delegate creation whose
        /// MethodInfo is a constant; for a call selector (x => x.Action(arg)) the call names it.
        /// </summary>
        public static MethodInfo GetMethodInfo(this LambdaExpression expression)
        {
            var body = expression.Body;
            while (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }

            if (body is MethodCallExpression call)
            {
                var constant = new[] { call.Object }.Concat(call.Arguments)
                    .OfType<ConstantExpression>()
                    .Select(x => x.Value)
                    .OfType<MethodInfo>()
                    .FirstOrDefault();

                return constant ?? call.Method;
            }

            throw new ArgumentException("The expression does not name a method: " + expression, nameof(expression));
        }
    }
}
