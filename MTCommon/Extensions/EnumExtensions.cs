using System;
using System.ComponentModel;
using System.Reflection;

namespace MTCommon.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The text of the value's <see cref="DescriptionAttribute"/> (a <see cref="LocalizableDescriptionAttribute"/>
        /// gives the localized text); the value's name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            if (value == null)
                return string.Empty;

            string name = value.ToString();
            FieldInfo field = value.GetType().GetField(name);
            if (field == null)
                return name;

            DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute == null ? name : attribute.Description;
        }
    }
}
