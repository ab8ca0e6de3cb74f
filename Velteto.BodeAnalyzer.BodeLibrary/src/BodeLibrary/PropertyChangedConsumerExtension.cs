/*
 * Subscribes a callback to change notifications for one property, chosen by a lambda such as x =>
 * x.Voltage, and returns an IDisposable that unsubscribes it. GetPropertyName turns the lambda
 * into a name through GetPropertyInfo, which accepts only a direct property access. The handler
 * then filters every PropertyChanged event on that name before running the callback. If subSystem
 * is given, it is the object observed; otherwise source is.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace Velteto.BodeAnalyzer.BodeLibrary
{
    #region extensions
    public static class PropertyChangedConsumerExtension
    {
        /// <summary>
        /// Subscribes to PropertyChanged for the selected property
        /// </summary>
        /// <param name="source">Must be INotifyPropertyChanged</param>
        /// <param name="subSystem">Object whose property is observed; if null, source is observed</param>
        /// <param name="propertySelector">Selects the property</param>
        /// <param name="onChanged">Callback for when the property changes</param>
        public static IDisposable SubscribeToPropertyChanged<TSource, TSubSystem, TProp>(
                this TSource source,
                TSubSystem subSystem,
                Expression<Func<TSubSystem, TProp>> propertySelector,
                Action onChanged)
            where TSource : INotifyPropertyChanged
            where TSubSystem : INotifyPropertyChanged
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (propertySelector == null)
                throw new ArgumentNullException("propertySelector");
            if (onChanged == null)
                throw new ArgumentNullException("onChanged");

            // The name is resolved before anything is attached, so an invalid selector throws
            // without leaving a handler behind.
            var subscribedPropertyName = GetPropertyName(propertySelector);
            PropertyChangedEventHandler handler = (s, e) =>
            {
                // Events with any other name do not run the callback, and that includes a null or
                // empty PropertyName.
                if (string.Equals(e.PropertyName, subscribedPropertyName, StringComparison.InvariantCulture))
                {
                    onChanged();
                }
            };

            // A non-null subSystem takes precedence: source must still be non-null, but its own
            // events are then not observed.
            if (subSystem != null)
            {
                subSystem.PropertyChanged += handler;
                // The lambda captures the same delegate instance that was added, so removal
                // matches it exactly.
                return Disposable.Create(() => subSystem.PropertyChanged -= handler);
            }
            else
            {
                source.PropertyChanged += handler;
                return Disposable.Create(() => source.PropertyChanged -= handler);
            }

        }

        static PropertyInfo GetPropertyInfo<TSubSystem, TProp>(Expression<Func<TSubSystem, TProp>> propertySelector)
        {
            // Only a plain member access passes this check. For example, x => x.Count typed as
            // Func<T, object> wraps a boxing conversion (a UnaryExpression) and is rejected.
            var body = propertySelector.Body as MemberExpression;
            if (body == null)
                throw new ArgumentException("must be a member accessor", "propertySelector");

            // A field access is also a MemberExpression, so this rejects selectors that name
            // fields.
            var property = body.Member as PropertyInfo;
            if (property == null)
                throw new ArgumentException("must yield a single property on the given object", "propertySelector");

            return property;
        }

        static string GetPropertyName<TSubSystem, TProp>(Expression<Func<TSubSystem, TProp>> propertySelector)
        {
            var property = GetPropertyInfo(propertySelector);
            if (property == null || property.MemberType != MemberTypes.Property)
                throw new ArgumentException("must yield a single property on the given object", "propertySelector");
            return property.Name;
        }
    }

    #endregion

}
