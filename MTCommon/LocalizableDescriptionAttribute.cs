using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace MTCommon
{
    /// <summary>
    /// A description read from a resource class (the static string property named by the key),
    /// so it follows the current UI culture. Read through <see cref="Extensions.EnumExtensions.GetDescription"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        private readonly string _resourceKey;
        private readonly Type _resourceType;

        public LocalizableDescriptionAttribute(string resourceKey, Type resourceType)
            : base(resourceKey)
        {
            _resourceKey = resourceKey;
            _resourceType = resourceType;
        }

        /// <summary>
        /// The localized text; the key itself when the resource class holds no such entry.
        /// </summary>
        public override string Description
        {
            get
            {
                if (_resourceType == null || string.IsNullOrEmpty(_resourceKey))
                    return _resourceKey;

                const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
                PropertyInfo property = _resourceType.GetProperty(_resourceKey, flags);
                if (property != null && property.PropertyType == typeof(string))
                    return (string)property.GetValue(null, null);

                // Resource classes also expose their ResourceManager; use it when no property is generated for the key.
                PropertyInfo managerProperty = _resourceType.GetProperty("ResourceManager", flags);
                ResourceManager manager = managerProperty?.GetValue(null, null) as ResourceManager;
                return manager?.GetString(_resourceKey) ?? _resourceKey;
            }
        }
    }
}
