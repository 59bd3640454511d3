/*
 * An XElement built from an exception. The root is named after the exception type and has children
 * for the message, the stack trace split into lines and the Data entries. Loader exceptions and
 * the inner exception are added as nested elements, built recursively by the same constructor.
 * Every text value has invalid XML characters removed and is then escaped.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;
using System.Security;
using MTCommon.Extensions;

namespace LORRIRIA.ErrorReporting
{
    public class ExceptionXElement : XElement
    {
        public ExceptionXElement(Exception exception, bool omitStackTrace)
            : base(CreateException(exception, omitStackTrace))
        {
        }
        public ExceptionXElement(Exception exception)
            : this(exception, false)
        {
        }

        private static XElement CreateException(Exception exception, bool omitStackTrace)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            // Nested type names contain '+', which is not allowed in an XML name, so it becomes
            // '.'; for example, Outer+Inner becomes Outer.Inner.
            var xException = new XElement(exception.GetType().ToString().Replace("+", @"."));
            if (exception.Message != null)
                xException.Add(new XElement("Message", SecurityElement.Escape(exception.Message.RemoveInvalidXMLChars())));
            // Each stack trace line loses its first six characters before trimming, which removes
            // the leading "   at " of the usual trace format.
            if (!omitStackTrace && exception.StackTrace != null)
                xException.Add(
                    new XElement("StackTrace",
                        from str in exception.StackTrace.Split('\n')
                        let line = str.Substring(6).Trim()
                        select new XElement("Line", SecurityElement.Escape(line.RemoveInvalidXMLChars()))));
            // Data keys become element names, with '+' replaced as in the type name, and a null
            // value is written as the text "Null".
            if (exception.Data.Count > 0)
                xException.Add(
                    new XElement("Data",
                        (from DictionaryEntry de in exception.Data
                         select new { entry = de, key = de.Key.ToString().Replace("+", @"."), value = de.Value == null ? "Null" : de.Value.ToString() }
                        ).Select(a => new XElement(a.key, SecurityElement.Escape(a.value.RemoveInvalidXMLChars())))));
            var reflectionTypeLoadException = exception as System.Reflection.ReflectionTypeLoadException;
            if (reflectionTypeLoadException != null)
            {
                // Each loader exception becomes its own child element, so three failed types add
                // three nested elements before any inner exception.
                foreach (Exception subException in reflectionTypeLoadException.LoaderExceptions)
                {
                    xException.Add(new ExceptionXElement(subException, omitStackTrace));
                }
            }
            if (exception.InnerException != null)
            {
                xException.Add(new ExceptionXElement(exception.InnerException, omitStackTrace));
            }
            return xException;
        }
    }
}
