namespace LORRIRIA.Printing
{
    /// <summary>
    /// Generates a print entry that shows one of two texts for a boolean value.
    /// </summary>
    internal abstract class BooleanEntryGenerator : INamedGridEntryGenerator<bool>
    {
        private readonly string _trueText;

        private readonly string _falseText;

        /// <summary>
        /// The two texts are fixed at construction. The first is shown for true and the second for
        /// false.
        /// </summary>
        public BooleanEntryGenerator(string trueText, string falseText)
        {
            _trueText = trueText;
            _falseText = falseText;
        }

        public GridListEntry GenerateEntry(string name, bool value)
        {
            GridListEntry entry = new GridListEntry();
            entry.Name = name;
            entry.Value = value ? _trueText : _falseText;
            return entry;
        }
    }
}
