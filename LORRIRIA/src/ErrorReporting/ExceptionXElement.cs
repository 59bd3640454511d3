using System;
using System.Collections;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Xml.Linq;
using MTCommon.Extensions;
using PRIRONOR.Cloud.Common;

namespace LORRIRIA.ErrorReporting
{
    /// <summary>
    /// Represents an XML(X)-serializable Exception.
    /// </summary>
    public class ExceptionXElement : XElement
    {
        /// <summary>
        /// Converts an exception to/into XElements.
        /// </summary>
        /// <param name="exception">The exception to convert.</param>
        public ExceptionXElement(Exception exception) : this(exception, false) { }

        /// <summary>
        /// Converts an exception to/into XElements.
        /// </summary>
        /// <param name="exception">The exception to convert.</param>
        /// <param name="omitStackTrace">If set to true, omits the stacktrace from the resulting document.</param>
        public ExceptionXElement(Exception exception, bool omitStackTrace) : base(ConvertToXContainer(exception, omitStackTrace)) { }

        /// <summary>
        /// Converts an exception into an XElement.
        /// </summary>
        protected static XElement ConvertToXContainer(Exception exception, bool omitStackTrace)
        {
            // A null exception throws here, including when it is reached through a nested call.
            if (exception == null) throw new ArgumentNullException("exception");
            // The element is named after the full type name with dots turned into dashes, e.g.
            // System.IO.IOException becomes System-IO-IOException. A character no XML name may
            // hold (the '+' of a nested type, a generic type's brackets) is encoded, as
            // XElement refuses it.
            XElement node = new XElement(System.Xml.XmlConvert.EncodeLocalName(exception.GetType().ToString().Replace(".", "-")));


            if (exception.Message != null)
                node.Add(new XElement("message", System.Security.SecurityElement.Escape(exception.Message.RemoveInvalidXMLChars())));
            
                
            // Each trace line becomes a frame with its first six characters removed. For example,
            // "   at A.B()" becomes "A.B()".
            if (!omitStackTrace && exception.StackTrace != null)
                node.Add(new XElement("stackTrace", from line in exception.StackTrace.Split('\n')
                                                    select new { prettierFrame = line.Substring(6).Trim() } into a
                                                    select new XElement("frame", System.Security.SecurityElement.Escape(a.prettierFrame.RemoveInvalidXMLChars()))));

            // Each Data entry becomes an element named by its key, with dots turned into dashes. A
            // null value is written as "null".
            if (exception.Data.Count > 0)
                node.Add(new XElement("data", from DictionaryEntry entry in exception.Data
                                              select new { entry, key = entry.Key.ToString().Replace(".", "-"), valueString = (entry.Value != null) ? entry.Value.ToString() : "null" } into a
                                              select new { a, value = a.valueString} into a2
                                              select new XElement(a2.a.key, System.Security.SecurityElement.Escape(a2.value.RemoveInvalidXMLChars()))));

            // Get a ReflectionTypeLoadException's LoaderExceptions
            ReflectionTypeLoadException rtlException = exception as ReflectionTypeLoadException;
            // Loader exceptions, and after them the inner exception, nest as child elements. Each
            // keeps the same omitStackTrace choice.
            if (rtlException != null)
            {
                foreach (Exception loaderException in rtlException.LoaderExceptions)
                    node.Add(new ExceptionXElement(loaderException, omitStackTrace));
            }

            // Get the inner exception
            if (exception.InnerException != null)
                node.Add(new ExceptionXElement(exception.InnerException, omitStackTrace));

            return node;
        }
    }
}
