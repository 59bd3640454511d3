namespace LORRIRIA.Printing
{
    /// <summary>
    /// Wrapper for items being used to bind to report grid list
    /// Name property is what is used when displaying the entry 
    /// whle Value property is used behind the scenes.
    /// </summary>
    public class GridListEntry
    {
        public GridListEntry()
        {
        }

        public GridListEntry(string name, string value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Both properties start as null and accept any string, including empty or duplicate ones.
        /// </summary>
        public string Name { get; set; }

        public string Value { get; set; }
    }   // class GridListEntry
}   // namespace LORRIRIA.Printing
