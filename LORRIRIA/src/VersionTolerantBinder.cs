/*
 * Rewrites the assembly and type names read from a serialized stream so that data written by other
 * builds still resolves. Names containing VersionDummy are pinned to the version of the assembly
 * holding VelleNix.Device, and two public key token forms are replaced with one fixed token.
 * References to the executing assembly are pinned to its current version, and VelleNix references
 * are redirected to the assembly holding RenderTo before Type.GetType resolves the result. Writing
 * names is left to the base binder.
 */
using VelleNix;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

internal sealed class VersionTolerantBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        AssemblyName currentAssembly = typeof(VelleNix.Device).Assembly.GetName();
        AssemblyName thisAssembly = Assembly.GetExecutingAssembly().GetName();
        AssemblyName fakeAssemblyName = typeof(Microsoft.Research.DynamicDataDisplay.RenderTo).Assembly.GetName();

        string fullnameThis = currentAssembly.ToString();
        string myfullname = thisAssembly.ToString();

        Regex regexThis = new Regex("VersionDummy.+");

        if (regexThis.IsMatch(typeName))
            typeName = regexThis.Replace(typeName, "VersionDummy, Version=" + currentAssembly.Version.ToString());

        if (regexThis.IsMatch(assemblyName))
            assemblyName = fullnameThis;

        // Replace the PublicKeyToken field in case someone creates a private key/public key.
        typeName = typeName.Replace("PublicKeyToken=" + "null", "PublicKeyToken=" + "b5fc652dde2f57d6");
        assemblyName = assemblyName.Replace("PublicKeyToken=" + "null", "PublicKeyToken=" + "b5fc652dde2f57d6");

        typeName = typeName.Replace("PublicKeyToken=" + "63f32a3cb2e8fd3d", "PublicKeyToken=" + "b5fc652dde2f57d6");
        assemblyName = assemblyName.Replace("PublicKeyToken=" + "63f32a3cb2e8fd3d", "PublicKeyToken=" + "b5fc652dde2f57d6");

        // Because the character class stops at a closing bracket, this also rewrites generic type
        // arguments: the bracketed entry for this assembly, with its version, culture and token,
        // becomes just its name and current version, dropping culture and token.
        Regex regexMy = new Regex(thisAssembly.Name + "([^\\]]+)" + "Version[^\\]]+");

        if (regexMy.IsMatch(assemblyName))
            assemblyName = myfullname;

        typeName = regexMy.Replace(typeName, thisAssembly.Name + "$1" + "Version=" + thisAssembly.Version.ToString());

        Regex regexMT = new Regex("VelleNix,[^\\]]+");

        // Assembly references to VelleNix are redirected to the assembly that holds RenderTo.
        if (regexMT.IsMatch(assemblyName))
            assemblyName = fakeAssemblyName.ToString();

        typeName = regexMT.Replace(typeName, "VelleNix, Version=" + fakeAssemblyName.Version.ToString());

        // Returns null when the rewritten name does not resolve, after breaking into an attached
        // debugger.
        Type typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));

        if (typeToDeserialize == null && Debugger.IsAttached)
            Debugger.Break();

        return typeToDeserialize;
    }


    public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
    {
        base.BindToName(serializedType, out assemblyName, out typeName);
    }
}
