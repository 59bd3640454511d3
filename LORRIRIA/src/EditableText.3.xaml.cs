/*
 * Implements a WPF control that shows text and, when editable, switches into an edit mode backed
 * by an inner TextBox. Entering edit mode snapshots the current text into oldText. Return trims
 * and finalizes the text, Escape restores the snapshot, and losing focus also finalizes.
 * Finalizing raises TextChanged only when the trimmed text differs from the snapshot ignoring
 * case, then leaves edit mode. The TextBox reference is captured when it loads and is then used by
 * the key and mouse handlers, of which only the mouse handlers check it for null.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace LORRIRIA
{
    public partial class EditableText
    {
        #region Private Variables
        /// <summary>
        /// Snapshot of the text at the start of an edit, used by Escape to revert and by
        /// FinalizeText to decide whether TextChanged fires; it stays null until the Text setter or
        /// edit mode first assigns it.
        /// </summary>
        private string oldText;
        #endregion

        #region Construction
        public EditableText()
        {
            InitializeComponent();
            // Lets the control itself take keyboard focus, and with the focus visual style cleared
            // no focus rectangle is drawn around it.
            Focusable = true;
            FocusVisualStyle = null;
        }
        #endregion

        #region Dependency Properties
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(EditableText), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(nameof(IsEditable), typeof(bool), typeof(EditableText), new PropertyMetadata(true));

        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register(nameof(IsInEditMode), typeof(bool), typeof(EditableText), new PropertyMetadata(false));

        /// <summary>
        /// The default format "{0}" makes FormattedText equal to Text.
        /// </summary>
        public static readonly DependencyProperty TextFormatProperty = DependencyProperty.Register(nameof(TextFormat), typeof(string), typeof(EditableText), new PropertyMetadata("{0}"));
        #endregion

        public event RoutedEventHandler TextChanged;

        /// <summary>
        /// Handlers get plain RoutedEventArgs, so they read the new value from Text or
        /// FormattedText rather than from the arguments.
        /// </summary>
        private void OnTextChanged()
        {
            //Raise our event..
            RoutedEventHandler handler = TextChanged;

            //we can't feed in the unformatted Value
            handler?.Invoke(this, new RoutedEventArgs());
        }

        #region Properties
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                // Null becomes empty and other values are trimmed, so "  abc " is stored as "abc";
                // bindings that write through the property system skip this wrapper and are not
                // trimmed.
                string newText = string.Empty;
                if (value != null)
                {
                    newText = value.Trim();
                }

                // Only the first assignment seeds the snapshot; later ones leave it alone until
                // edit mode starts again.
                if (oldText == null)
                {
                    oldText = newText;
                }

                SetValue(TextProperty, newText);
            }
        }

        public bool IsEditable
        {
            get => (bool)GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        public bool IsInEditMode
        {
            get
            {
                // A non-editable control always reports false, whatever value is stored.
                if (IsEditable)
                {
                    return (bool)GetValue(IsInEditModeProperty);
                }

                return false;
            }
            set
            {
                // Requests are ignored while IsEditable is false; switching on takes the snapshot
                // that Escape reverts to.
                if (IsEditable)
                {
                    if (value)
                    {
                        oldText = Text;
                    }

                    SetValue(IsInEditModeProperty, value);
                }
            }
        }

        public string TextFormat
        {
            get => (string)GetValue(TextFormatProperty);
            set
            {
                // Only the empty string is replaced by the default; null is stored as given.
                if (value == string.Empty)
                {
                    value = "{0}";
                }

                SetValue(TextFormatProperty, value);
            }
        }

        /// <summary>
        /// Recomputed on every read, e.g. TextFormat "[{0}]" with Text "abc" gives "[abc]".
        /// </summary>
        public string FormattedText => string.Format(TextFormat, Text);

        bool _isValid;
        public bool IsValid
        {
            get => _isValid;
            set => _isValid = value;
        }

        /// <summary>
        /// indicate the input focus
        /// </summary>
        public bool IsTextFocused => txt != null && txt.IsFocused;

        #endregion

        #region Event Handling
        private TextBox txt = null;
        #endregion

        #region Private Methods
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Each load resets validity and rebinds txt to the TextBox that raised the event.
            IsValid = true;

            txt = sender as TextBox;

            // Cancels copying only when it comes from a drag-drop, so dragging selected text out
            // is blocked while clipboard copy still goes through.
            DataObject.AddCopyingHandler(txt, new DataObjectCopyingEventHandler((s, a) =>
            {
                if (a.IsDragDrop)
                    a.CancelCommand();
            }
            ));

            // Focusing and selecting everything lets typing replace the whole value at once.
            txt.Focus();
            txt.SelectAll();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            FinalizeText();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            //accept and validate the text
            if (e.Key == Key.Return)
            {
                //make sure we trim all the spaces
                Text = Text.Trim();

                //validate the text
                OnLostFocus(e);

                //oops.. there is an error while saving
                if (!IsValid)
                {
                    // On failed validation edit mode stays on and the whole text is reselected for
                    // correction.
                    txt.Focus();
                    txt.SelectAll();
                }
                else
                {
                    // Marking the key handled stops the normal routing of Return once the commit
                    // has succeeded.
                    FinalizeText();
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Escape)
            {
                 //revert back our changes
                Text = oldText;
                // Unlike Return, this path does not call FinalizeText, so the cancelled edit
                // raises no TextChanged from here.
                IsInEditMode = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shared by Return and focus loss: the comparison ignores case, so changing "abc" to "ABC"
        /// keeps the new text but raises nothing, and a null snapshot also suppresses the event.
        /// </summary>
        private void FinalizeText()
        {
            //make sure we trim all the spaces
            Text = Text.Trim();

            //trigger the changed event
            if (oldText != null && string.Compare(Text, oldText, true) != 0)
            {
                OnTextChanged();
            }

            IsInEditMode = false;
        }
        #endregion

        /// <summary>
        /// Returns the raw Text, not FormattedText.
        /// </summary>
        public override string ToString() => Text;

        private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //When In EditMode Select the position where the user clicks
            if (IsInEditMode && txt != null)
            {
                // Collapses the selection to a caret at the clicked character, snapping to the
                // nearest index when the click falls outside any character.
                txt.Select(txt.GetCharacterIndexFromPoint(Mouse.GetPosition(txt), true), 0);
            }
        }

        private void TextBox_MouseMove(object sender, MouseEventArgs e)
        {
            //get the character index of the position under the mouse
            if (IsInEditMode && txt != null)
            {
                // Without snapping, a point off the text gives -1, which the range test rejects;
                // with SelectionStart 2 and SelectionLength 5 only indexes 3 to 5 count as inside.
                int index = txt.GetCharacterIndexFromPoint(Mouse.GetPosition(txt), false);

                //check if it is within the selected text
                if (txt.SelectionStart < index && index < (txt.SelectionStart + txt.SelectionLength - 1))
                {
                    //set the Cursor to IBean
                    txt.Cursor = Cursors.IBeam;
                }

                // The move is marked handled whenever edit mode is on, not only when the cursor
                // changes.
                e.Handled = true;
            }
        }
    }
}
