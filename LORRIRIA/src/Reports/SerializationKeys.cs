namespace LORRIRIA.Reports.DSViewStates
{
    /// <summary>
    /// The names a view state is serialized under, which are also its property names.
    /// </summary>
    internal static class SerializationKeys
    {
        public const string Annotations = "_annotations";
        public const string Title = "Title";
        public const string Unit = "Unit";
        public const string ViewBaseUnit = "ViewBaseUnit";
        public const string Visible = "Visible";
        public const string IsSelected = "IsSelected";
        public const string SelectedIndex = "SelectedIndex";
        public const string HeaderMode = "HeaderMode";
        public const string ValueStringFormat = "ValueStringFormat";
    }
}
