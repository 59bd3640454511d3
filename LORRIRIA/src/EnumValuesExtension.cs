/*
 * XAML markup extension that returns an array of every value of the enum type set through EnumType
 * or the enumType constructor argument, for example as a list's item source.
 */
using System;
using System.Windows.Markup;
using ch = LORRIRIA.Properties.ExceptionsRes;

namespace LORRIRIA
{
    [MarkupExtensionReturnTypeAttribute(typeof(object[]))]
    public class EnumValuesExtension : MarkupExtension
    {
        private Type _enumType;

        [ConstructorArgument("enumType")]
        public Type EnumType
        {
            get { return this._enumType; }
            set { this._enumType = value; }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The type is checked first, so a missing type raises the resource message instead of
            // the error Enum.GetValues gives for null.
            if (this.EnumType == null)
                throw new ArgumentException(ch.TheEnumTypeIsNotSet);
            return Enum.GetValues(this.EnumType);
        }
    }
}
