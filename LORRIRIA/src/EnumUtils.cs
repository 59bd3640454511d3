using System;
using System.Collections.Generic;
using System.Windows.Markup;

namespace LORRIRIA
{
    /// <summary>
    ///     A sorter for Enum strings
    /// </summary>
    public sealed class EnumStringComparer : IComparer<Enum>
    {
        #region Private Fields

        /// <summary>
        /// The comparer holds no state, so one shared instance serves every caller.
        /// </summary>
        private static readonly EnumStringComparer instance = new EnumStringComparer();

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets an instance of <see cref="EnumStringComparer" />
        /// </summary>
        public static EnumStringComparer Instance => instance;

        #endregion

        #region Public Methods

        /// <summary>
        ///     Compare two enums
        /// </summary>
        public int Compare(Enum x, Enum y)
        {
            // Orders by name using the culture-sensitive string comparison. A null x throws.
            // Values of different enum types are still compared by name.
            return x.ToString().CompareTo(y.ToString());
        }

        #endregion
    }

    /// <summary>
    ///     A markup extension that accepts a type and returns all the Enum values for that type
    /// </summary>
    [MarkupExtensionReturnType(typeof(object[]))]
    public class EnumValuesExtension : MarkupExtension
    {
        #region Private Fields

        private Type enumType;

        #endregion

        #region Public Constructors

        public EnumValuesExtension(Type enumType)
        {
            EnumType = enumType;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets and sets the enum type to get the values for
        /// </summary>
        [ConstructorArgument("enumType")]
        public Type EnumType
        {
            get => enumType;
            set => enumType = value;
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Gets the enum values for the given enum type
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // EnumType can come from the constructor or the property. It has to be set by the time
            // the value is provided.
            if (EnumType == null)
                throw new ArgumentException(Properties.ExceptionsRes.TheEnumTypeIsNotSet);

            // Enum.GetValues returns one entry per name, so aliases repeat. Values are sorted by
            // unsigned magnitude, which puts negative values last.
            var enumValues = Enum.GetValues(EnumType);

            return enumValues;
        }

        #endregion
    }
}
