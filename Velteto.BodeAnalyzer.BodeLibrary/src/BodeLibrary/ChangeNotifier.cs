/*
 * Raises PropertyChanged for a named property on behalf of an owner object. The owner creates one
 * ChangeNotifier per backing value, passing a lambda that names the property and a delegate that
 * returns its current PropertyChanged handler. Assigning Value raises the event only when the
 * value actually changes. CreateDependent links a property to others, so a change event for any of
 * them also raises one for the linked property, with all names read from the member expressions
 * inside the lambdas.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace Velteto.BodeAnalyzer.BodeLibrary
{
    public class ChangeNotifier<TValue>
    {
        /// <summary>
        /// Called on every change to fetch the owner's current handler; its Target, the object the
        /// delegate is bound to, is used as the event sender.
        /// </summary>
        private Func<PropertyChangedEventHandler> notifier;
        private string propertyName;

        private TValue value;
        public TValue Value
        {
            get
            {
                return value;
            }
            set
            {
                // Assigning an equal value, such as setting 5 when Value already holds 5, raises
                // nothing.
                if (!EqualityComparer<TValue>.Default.Equals(this.value, value))
                {
                    this.value = value;

                    PropertyChangedEventHandler eventHandler = notifier.Invoke();
                    // The handler is null when no one has subscribed.
                    if (eventHandler != null)
                    {
                        eventHandler.Invoke(notifier.Target, new PropertyChangedEventArgs(propertyName));
                    }
                }
            }
        }

        public ChangeNotifier(
            Expression<Func<TValue>> expression,
            Func<PropertyChangedEventHandler> notifier)
        {
            if (expression.NodeType != ExpressionType.Lambda)
            {
                throw new ArgumentException("Value must be a lamda expression", "expression");
            }
            // Only a direct member access such as () => Name is accepted; any other body throws
            // ArgumentException.
            if (!(expression.Body is MemberExpression))
            {
                throw new ArgumentException("The body of the expression must be a memberref", "expression");
            }

            MemberExpression memberExpression = (MemberExpression)expression.Body;

            this.notifier = notifier;
            this.propertyName = memberExpression.Member.Name;
        }

    }

    public static class ChangeNotifier
    {
        private static string GetPropertyName(Expression expression)
        {
            // Strips lambda and unary wrappers until a member access is reached; the unary case
            // covers the Convert that boxes a value-type property in an Expression<Func<object>>.
            while (!(expression is MemberExpression))
            {
                if (expression is LambdaExpression)
                {
                    expression = ((LambdaExpression)expression).Body;
                }
                else if (expression is UnaryExpression)
                {
                    expression = ((UnaryExpression)expression).Operand;
                }


            }
            return ((MemberExpression)expression).Member.Name;
        }


        public static void CreateDependent<TValue>(
            Expression<Func<TValue>> property, 
            Func<PropertyChangedEventHandler> notifier,
            params Expression<Func<object>>[] dependents)
        {
            string name = GetPropertyName(property);
            string[] dependentNames = dependents.Select(GetPropertyName).ToArray();

            // Precondition: the notifier delegate must be bound to an object that implements
            // INotifyPropertyChanged, or this cast throws.
            INotifyPropertyChanged propertyChanged = (INotifyPropertyChanged)notifier.Target;

            propertyChanged.PropertyChanged += (object o, PropertyChangedEventArgs e) => 
            {
                // When any listed property fires, the event is raised again for the linked
                // property, passing on the original sender.
                if (dependentNames.Contains(e.PropertyName))
                {
                    PropertyChangedEventHandler eventHandler = notifier.Invoke();
                    if (eventHandler != null)
                    {
                        eventHandler.Invoke(o, new PropertyChangedEventArgs(name));
                    }
                }
            };
        }

        public static ChangeNotifier<TValue> Create<TValue>(
                Expression<Func<TValue>> expression,
                Func<PropertyChangedEventHandler> notifier)
        {
            return new ChangeNotifier<TValue>(expression, notifier);
        }
    }
}
