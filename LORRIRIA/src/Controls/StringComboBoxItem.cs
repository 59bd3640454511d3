namespace LORRIRIA.Controls
{
    using System.Windows.Controls;

    /// <summary>
    /// Indirection for new in ComboBox
    /// </summary>
    public class StringComboBoxItem : ComboBoxItem
    {
        /// <summary>
        /// Lets text-based lookups and display use the content; throws if Content is null.
        /// </summary>
        public override string ToString()
        {
            return this.Content.ToString();
        }
    }
}
