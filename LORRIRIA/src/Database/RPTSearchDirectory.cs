using System;
using System.Data.Objects;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LORRIRIA.Database
{
    /// <summary>
    /// Maps to the RPTSearchDirectory entity of the MTDBModel model. IsReference keeps shared and
    /// circular references intact when this object is serialized as a data contract.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName = "MTDBModel", Name = "RPTSearchDirectory")]
    [Serializable()]
    [DataContractAttribute(IsReference = true)]
    public class RPTSearchDirectory : RPTDirectory
    {
        /// <summary>
        /// Create a new RPTSearchDirectory object.
        /// </summary>
        /// <param name="directoryID">Initial value of the DirectoryID property.</param>
        /// <param name="parentID">Initial value of the ParentID property.</param>
        /// <param name="name">Initial value of the Name property.</param>
        /// <param name="specialFolder">Initial value of the SpecialFolder property.</param>
        /// <param name="isReadOnly">Initial value of the IsReadOnly property.</param>
        public static RPTSearchDirectory CreateRPTSearchDirectory(global::System.Int64 directoryID, global::System.Int64 parentID, global::System.String name, global::System.Int64 specialFolder, global::System.Boolean isReadOnly)
        {
            // Sets every required scalar, all inherited from RPTDirectory, in one call. Any other
            // property keeps its default value.
            RPTSearchDirectory rPTSearchDirectory = new RPTSearchDirectory();
            rPTSearchDirectory.DirectoryID = directoryID;
            rPTSearchDirectory.ParentID = parentID;
            rPTSearchDirectory.Name = name;
            rPTSearchDirectory.SpecialFolder = specialFolder;
            rPTSearchDirectory.IsReadOnly = isReadOnly;
            return rPTSearchDirectory;
        }
    }
}
