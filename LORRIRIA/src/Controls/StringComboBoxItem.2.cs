/*
 * Combo box item whose text form is its content's text, so string display or comparison uses the
 * content.
 */
using System.Windows.Controls;

namespace LORRIRIA.Controls
{
    public class StringComboBoxItem : ComboBoxItem
    {
        public override string ToString()
        {
            return Content.ToString();
        }
    }
}
