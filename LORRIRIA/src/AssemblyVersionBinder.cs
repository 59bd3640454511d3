/*
 * Rewrites the assembly and type names met during deserialization so that references to the device
 * driver, this program and the charting library resolve against the versions loaded now. The
 * rewritten names are then handed to Type.GetType. BindToName keeps the default naming, so only
 * the reading side is changed.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Microsoft.Research.DynamicDataDisplay;

namespace LORRIRIA
{
    /// <summary>
    /// Maps serialized type and assembly names onto the assembly versions currently loaded.
    /// </summary>
    internal sealed class AssemblyVersionBinder : SerializationBinder
    {
        /// <summary>
        /// All three assemblies are handled the same way. A pattern match in the assembly name
        /// replaces that name with the loaded assembly's full display name. Matches inside the type
        /// name, which can carry assembly names in its generic arguments, get the loaded version
        /// spliced in.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // The driver assembly's name and version.
            AssemblyName driverAssembly = typeof(VelleNix.Device).Assembly.GetName();
            // ToString on an AssemblyName gives the full display name: name, version, culture and
            // public key token.
            AssemblyName executingAssembly = Assembly.GetExecutingAssembly().GetName();
            AssemblyName chartAssembly = typeof(RenderTo).Assembly.GetName();
            string driverAssemblyName = driverAssembly.ToString();
            string executingAssemblyName = executingAssembly.ToString();

            Regex driverRegex = new Regex("");
            if (driverRegex.IsMatch(typeName))
            {
                typeName = driverRegex.Replace(typeName, "" + driverAssembly.Version.ToString());
            }
            if (driverRegex.IsMatch(assemblyName))
            {
                assemblyName = driverAssemblyName;
            }

            typeName = typeName.Replace("", "");
            assemblyName = assemblyName.Replace("", "");
            typeName = typeName.Replace("", "");
            assemblyName = assemblyName.Replace("", "");

            Regex executingRegex = new Regex(executingAssembly.Name + "");
            if (executingRegex.IsMatch(assemblyName))
            {
                assemblyName = executingAssemblyName;
            }
            typeName = executingRegex.Replace(typeName, executingAssembly.Name + "" + executingAssembly.Version.ToString());

            Regex chartRegex = new Regex("");
            if (chartRegex.IsMatch(assemblyName))
            {
                assemblyName = chartAssembly.ToString();
            }
            typeName = chartRegex.Replace(typeName, "" + chartAssembly.Version.ToString());

            // A null result means the names could not be resolved. It stops in an attached
            // debugger so the failing names can be inspected, and is otherwise returned as is.
            Type type = Type.GetType(string.Format("", typeName, assemblyName));
            if (type == null && Debugger.IsAttached)
            {
                Debugger.Break();
            }
            return type;
        }

        /// <summary>
        /// Serialization writes the type's own names unchanged; only BindToType remaps versions.
        /// </summary>
        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            base.BindToName(serializedType, out assemblyName, out typeName);
        }
    }
}
