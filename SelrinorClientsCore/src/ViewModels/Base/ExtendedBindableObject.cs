/*
 * Raises property-changed notifications from a lambda such as () => IsBusy, reading the property
 * name from the expression tree rather than from a string.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using Xamarin.Forms;

namespace Selrinor.Clients.Core.ViewModels.Base
{
    public abstract class ExtendedBindableObject : BindableObject
    {
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = GetMemberInfo(property).Name;
            OnPropertyChanged(name);
        }

        private MemberInfo GetMemberInfo(Expression expression)
        {
            MemberExpression operand;
            LambdaExpression lambdaExpression = (LambdaExpression)expression;

            // A body wrapped in a conversion, as when a value is boxed to object, is unwrapped
            // first; any other non-member body throws InvalidCastException.
            if (lambdaExpression.Body is UnaryExpression)
                operand = (MemberExpression)((UnaryExpression)lambdaExpression.Body).Operand;
            else
                operand = (MemberExpression)lambdaExpression.Body;

            return operand.Member;
        }
    }
}
