/*
 * A WPF user control that shows a string and lets the user edit it in place in a hosted TextBox.
 * Text, IsEditable, IsInEditMode and TextFormat are dependency properties whose wrappers trim
 * text, keep the pre-edit value in oldText, and refuse edit mode while IsEditable is false. Return
 * or losing focus commits through FinalizeText, which raises TextChanged only on a
 * case-insensitive change; Escape restores oldText instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for EditableText.xaml
    /// </summary>
    public partial class EditableText : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditableText), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool), typeof(EditableText), new PropertyMetadata(true));
        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(EditableText), new PropertyMetadata(false));
        public static readonly DependencyProperty TextFormatProperty = DependencyProperty.Register("TextFormat", typeof(string), typeof(EditableText), new PropertyMetadata("{0}"));

        public event RoutedEventHandler TextChanged;
        private void OnTextChanged()
        {
            if (TextChanged != null)
                TextChanged(this, new RoutedEventArgs());
        }

        /// <summary>
        /// Baseline for Escape and for change detection; null until the first Text set or the first
        /// switch into edit mode.
        /// </summary>
        string oldText = null;

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            // Bindings and styles set the dependency property directly, so the trimming and
            // seeding here apply only when the property is set through this wrapper; a null value
            // is stored as an empty string.
            set 
            {
                string title = string.Empty;

                if (value != null)
                    title = value.Trim();

                // The first assignment also seeds the baseline, so FinalizeText has something to
                // compare against.
                if (oldText == null)
                    oldText = title;

                SetValue(TextProperty, title);
            }
        }
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }
        public bool IsInEditMode
        {
            // Reports false whenever IsEditable is false, even if the stored value is true.
            get
            {
                if (IsEditable)
                    return (bool)GetValue(IsInEditModeProperty);
                else
                    return false;
            }
            set
            {
                if (IsEditable)
                {
                    // Entering edit mode snapshots the current text for Escape and for the
                    // comparison in FinalizeText.
                    if (value)
                        oldText = Text;

                    SetValue(IsInEditModeProperty, value);
                }
            }
        }
        public string TextFormat
        {
            get { return (string)GetValue(TextFormatProperty); }
            set 
            {
                // Only the empty string is replaced; a null format is stored as is.
                if (value == string.Empty)
                    value = "{0}";

                SetValue(TextFormatProperty, value);
            }
        }

        public string FormattedText
        {
            get
            {
                // For example, TextFormat "Name: {0}" with Text "Bob" yields "Name: Bob".
                return string.Format(TextFormat, Text);
            }
        }

        private bool _IsValid = false;

        public bool IsValid
        {
            get { return _IsValid; }
            set { _IsValid = value; }
        }

        public bool IsTextFocused
        {
            // txt is assigned only in TextBox_Loaded, so this reads it after that handler has run.
            get { return txt.IsFocused; }
        }

        #region
        public EditableText()
        {
            InitializeComponent();
        }

        TextBox txt;
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Each load resets validity, so a fresh edit session starts out valid.
            IsValid = true;
            
            txt = sender as TextBox;
            

            // Cancels copies made by dragging, so selected text cannot be dragged out; ordinary
            // clipboard copies go ahead.
            DataObject.AddCopyingHandler(txt, new DataObjectCopyingEventHandler((copySender, copyArgs) =>
            {
                if (copyArgs.IsDragDrop)
                    copyArgs.CancelCommand();
            }));

            txt.Focus();
            txt.SelectAll();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            FinalizeText();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Text = Text.Trim();

                // Raises this control's LostFocus so listeners can clear IsValid before the commit
                // decision below.
                OnLostFocus(e);

                if (!IsValid)
                {
                    txt.Focus();
                    txt.SelectAll();
                }
                else
                {
                    FinalizeText();
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Escape)
            {
                // Restores the snapshot and leaves edit mode without calling FinalizeText, so
                // TextChanged is not raised.
                Text = oldText;
                IsInEditMode = false;
                e.Handled = true;
            }
        }

        private void FinalizeText()
        {
            Text = Text.Trim();

            // The comparison ignores case: changing "abc" to "ABC" raises no event.
            if ((oldText != null) && (string.Compare(Text, oldText, true) != 0))
                OnTextChanged();

            IsInEditMode = false;
        }

        public override string ToString()
        {
            return Text;
        }
        #endregion
        #region
        private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsInEditMode)
            {
                if (txt != null)
                {
                    // Passing true snaps to the nearest character, and a zero-length selection
                    // just places the caret there.
                    this.txt.Select(txt.GetCharacterIndexFromPoint(Mouse.GetPosition(txt), true), 0);
                }
            }
        }

        private void TextBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsInEditMode)
            {
                if (txt != null)
                {
                    // Passing false yields -1 when the pointer is not over a character; only an
                    // index strictly inside the selection, short of its last character, switches
                    // the cursor to an I-beam.
                    int index = txt.GetCharacterIndexFromPoint(Mouse.GetPosition(txt), false);
                    if (index > txt.SelectionStart)
                    {
                        if (index < txt.SelectionStart + txt.SelectionLength - 1)
                        {
                            txt.Cursor = Cursors.IBeam;
                        }
                    }
                    e.Handled = true;
                }
            }
        }
        #endregion
    }
}
