namespace LORRIRIA.Properties
{
    /// <summary>
    /// The names the serialization surrogates store their values under.
    /// </summary>
    internal static class SerializationVals
    {
        public const string DataViewChildrenSerializationIDs = "DataViewChildrenSerializationIDs";
        public const string DataViewDateRangeVM = "DataViewDateRangeVM";
        public const string UnitSurrogateUnit = "UnitSurrogateUnit";
    }
}
