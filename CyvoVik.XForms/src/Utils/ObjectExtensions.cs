/*
 * Reads the name of the member used in a lambda, so property names can be passed as checked code
 * rather than text. The three overloads differ only in how they are called: as an extension on any
 * object, as a static helper, or as an extension on a parameterless lambda. All share the same
 * body. A null expression throws ArgumentNullException.
 */
using System;
using System.Linq.Expressions;

namespace CyvoVik.XForms.Utils
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The receiver only makes this callable on an instance; its value is not read.
        /// </summary>
        public static string GetPropertyName<TObject, TProperty>(
            this object @object,
            Expression<Func<TObject, TProperty>> propertyExpr)
        {
            if (propertyExpr != null)
            {
                MemberExpression memberExpr = null;

                // A body such as x => x.Count typed to return object is wrapped in a Convert node,
                // so the member is unwrapped from its Operand. x => x.Name returning string is a
                // plain member access.
                if (propertyExpr.Body is UnaryExpression)
                {
                    memberExpr =
                        (MemberExpression)((UnaryExpression)propertyExpr.Body).Operand;
                }
                else
                {
                    // A body that isn't a member access, such as x => x.Name.Length + 1, fails
                    // this cast with InvalidCastException.
                    memberExpr = (MemberExpression)propertyExpr.Body;
                }

                return memberExpr.Member.Name;

            }

            throw new ArgumentNullException("Expression is null");
        }

        public static string GetPropertyName<TObject, TProperty>(Expression<Func<TObject, TProperty>> propertyExpr)
        {
            if (propertyExpr != null)
            {
                MemberExpression memberExpr = null;

                if (propertyExpr.Body is UnaryExpression)
                {
                    memberExpr =
                        (MemberExpression)((UnaryExpression)propertyExpr.Body).Operand;
                }
                else
                {
                    memberExpr = (MemberExpression)propertyExpr.Body;
                }

                return memberExpr.Member.Name;

            }

            throw new ArgumentNullException("Expression is null");
        }

        /// <summary>
        /// Serves lambdas that capture the instance, such as () =&gt; Title written inside a class,
        /// which gives "Title".
        /// </summary>
        public static string GetPropertyName<TProperty>(this Expression<Func<TProperty>> propertyExpr)
        {
            if (propertyExpr != null)
            {
                MemberExpression memberExpr = null;

                if (propertyExpr.Body is UnaryExpression)
                {
                    memberExpr =
                        (MemberExpression)((UnaryExpression)propertyExpr.Body).Operand;
                }
                else
                {
                    memberExpr = (MemberExpression)propertyExpr.Body;
                }

                return memberExpr.Member.Name;

            }

            throw new ArgumentNullException("Expression is null");
        }
    }
}
