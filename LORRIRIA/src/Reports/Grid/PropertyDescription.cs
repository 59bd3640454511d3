using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace LORRIRIA.Reports.Grid
{
    /// <summary>
    /// One printed column: the name it is bound by, its heading, how a row's value is read and how
    /// it is formatted.
    /// </summary>
    public class PropertyDescription
    {
        public PropertyDescription(string name, string heading, Func<object, object> getter)
            : this(name, heading, getter, null, null)
        {
        }

        public PropertyDescription(string name, string heading, Func<object, object> getter, string stringFormat)
            : this(name, heading, getter, stringFormat, null)
        {
        }

        public PropertyDescription(string name, string heading, Func<object, object> getter, string stringFormat, IValueConverter converter)
            : this(name, heading, getter, stringFormat, converter, null)
        {
        }

        public PropertyDescription(string name, string heading, Func<object, object> getter, string stringFormat, IValueConverter converter, object converterParameter)
        {
            Name = name;
            Heading = heading;
            Getter = getter;
            StringFormat = stringFormat;
            Converter = converter;
            ConverterParameter = converterParameter;
        }

        public string Name { get; private set; }

        public string Heading { get; private set; }

        public Func<object, object> Getter { get; private set; }

        public string StringFormat { get; private set; }

        public IValueConverter Converter { get; private set; }

        public object ConverterParameter { get; private set; }

        /// <summary>
        /// The column's value for each row of the source.
        /// </summary>
        public IEnumerable<object> GetValues(IEnumerable rows)
        {
            return rows.Cast<object>().Select(Getter);
        }
    }
}
