using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace LORRIRIA.Helper_Classes
{
    /// <summary>
    /// Calls a handler when a named property of one source changes. Handlers are registered by a
    /// lambda naming the property, e.g. RegisterHandler(n => n.Visible, n => Refresh()).
    /// </summary>
    public class PropertyObserver<TPropertySource> where TPropertySource : INotifyPropertyChanged
    {
        private readonly TPropertySource _propertySource;
        private readonly Dictionary<string, Action<TPropertySource>> _propertyNameToHandlerMap = new Dictionary<string, Action<TPropertySource>>();

        public PropertyObserver(TPropertySource propertySource)
        {
            if (propertySource == null)
                throw new ArgumentNullException("propertySource");

            _propertySource = propertySource;
            _propertySource.PropertyChanged += PropertySource_PropertyChanged;
        }

        public PropertyObserver<TPropertySource> RegisterHandler(Expression<Func<TPropertySource, object>> expression, Action<TPropertySource> handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");

            // One handler per property name; registering the same name again replaces the earlier
            // handler.
            _propertyNameToHandlerMap[GetPropertyName(expression)] = handler;
            return this;
        }

        public PropertyObserver<TPropertySource> UnregisterHandler(Expression<Func<TPropertySource, object>> expression)
        {
            // Unregistering a name with no handler does nothing.
            _propertyNameToHandlerMap.Remove(GetPropertyName(expression));
            return this;
        }

        private void PropertySource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null or empty name means every property changed.
            if (string.IsNullOrEmpty(e.PropertyName))
            {
                // Iterates over a copy, so a handler may register or unregister handlers without
                // breaking the loop.
                foreach (Action<TPropertySource> handler in new List<Action<TPropertySource>>(_propertyNameToHandlerMap.Values))
                    handler(_propertySource);
            }
            else
            {
                Action<TPropertySource> handler;
                // Changes to properties with no handler are ignored.
                if (_propertyNameToHandlerMap.TryGetValue(e.PropertyName, out handler))
                    handler(_propertySource);
            }
        }

        private static string GetPropertyName(Expression<Func<TPropertySource, object>> expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            // Value-type properties arrive boxed: n => (object)n.Visible.
            Expression body = expression.Body;
            if (body is UnaryExpression unary)
                body = unary.Operand;

            // Only a member access is accepted, fields included; n => n.A.B yields the name B,
            // while a method call throws.
            MemberExpression member = body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression must name a property of the source.", "expression");

            return member.Member.Name;
        }
    }
}
