/*
 * Code-behind for an email-editing popup that switches its rich text editor and format bar to a
 * black theme under the dark app theme. It inserts the list's selected value into the editor on a
 * button click or a double-click, and swallows mouse-down events.
 */
using ActiproSoftware.Windows.Themes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace LORRIRIA.Workflows.UI.WorkFlowActions
{
    /// <summary>
    /// Interaction logic for EditEmailWorkFlowActionPopup.xaml
    /// </summary>
    public partial class EditEmailWorkFlowActionPopup : UserControl
    {
        public EditEmailWorkFlowActionPopup()
        {
            InitializeComponent();

            // The theme is checked only once, at construction; any other theme name leaves the
            // editor and bar on their default theme.
            if (ThemeManager.CurrentTheme == "Office2016Dark")
            {
                ThemeManager.SetTheme(rtfEditor, "Office2016Black");
                // The format bar is found through the manager rather than being a child of the
                // editor, so it needs its own theme call.
                RichTextBoxFormatBar formatBar = RichTextBoxFormatBarManager.GetFormatBar(rtfEditor) as RichTextBoxFormatBar;
                ThemeManager.SetTheme(formatBar, "Office2016Black");
            }
        }

        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected, the click does nothing.
            if (subsBox.SelectedValue != null)
            {
                InsertText(subsBox.SelectedValue.ToString());
            }
        }

        private void InsertText(string text)
        {
            // The text goes in at the start of the selection, and any selected text is left in
            // place rather than replaced.
            TextPointer runPointer = rtfEditor.Selection.Start;

            runPointer.InsertTextInRun(text);
        }

        private void subsBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (subsBox.SelectedValue != null)
            {
                InsertText(subsBox.SelectedValue.ToString());
            }
        }
    }
}
