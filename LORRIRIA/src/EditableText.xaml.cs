using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LORRIRIA
{
    /// <summary>
    /// Interaction logic for EditableText.xaml
    /// </summary>
    public partial class EditableText : UserControl
    {
        private string oldText;

        private TextBox txt;

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(EditableText), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(nameof(IsEditable), typeof(bool), typeof(EditableText), new PropertyMetadata(true));
        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register(nameof(IsInEditMode), typeof(bool), typeof(EditableText), new PropertyMetadata(false));
        public static readonly DependencyProperty TextFormatProperty = DependencyProperty.Register(nameof(TextFormat), typeof(string), typeof(EditableText), new PropertyMetadata("{0}"));


        private RoutedEventHandler NullTextChanged = default;
        public event RoutedEventHandler TextChanged
        {
            add => NullTextChanged += value;
            remove => NullTextChanged -= value;
        }
        private void OnTextChanged()
        {
            // This is invoked directly rather than routed, so only handlers added through
            // TextChanged receive it, with this control as sender.
            NullTextChanged?.Invoke(this, new RoutedEventArgs());
        }



        public EditableText()
        {
            InitializeComponent();

            /// Override the default control properties. 
            Focusable = true;
            // This removes the dashed focus rectangle around the control.
            FocusVisualStyle = null;
        }

        /// <summary>
        /// Gets/sets the control's text
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set
            {
                // Null becomes an empty string.
                var tempText = string.Empty;
                if (value != null)
                    tempText = value.Trim();
                // Only the first assignment seeds oldText, so FinalizeText has a baseline before
                // edit mode is ever entered.
                if (oldText == null)
                    oldText = tempText;
                SetValue(TextProperty, tempText);
            }
        }



        /// <summary>
        /// Gets/sets whether the Text-Box is editable
        /// </summary>
        public bool IsEditable
        {
            get => (bool)GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        /// <summary>
        /// Gets/sets whether the control is in edit mode
        /// </summary>
        public bool IsInEditMode
        {
            get
            {
                // A non-editable control always reports false, whatever value is stored.
                if (IsEditable)
                    return (bool)GetValue(IsInEditModeProperty);
                else
                    return false;
            }
            // The setter is ignored while IsEditable is false. Entering edit mode snapshots Text
            // into oldText, which Escape restores and FinalizeText compares against.
            set
            {
                // In editable text-blocks
                if (IsEditable)
                {
                    // Save the entered text
                    if (value)
                        oldText = Text;

                    // Commit value to property
                    SetValue(IsInEditModeProperty, value);
                }
            }
        }

        /// <summary>
        /// Gets/sets the text formatting style for the <see cref="FormattedText"/> property.
        /// For "format string" syntax and valid format strings, see http://msdn.microsoft.com/en-us/library/fbxft59x.aspx and http://msdn.microsoft.com/en-us/library/dwhawy9k.aspx, 
        /// However, positional references must include the position - ie '{0}' for the first item, '{1}' for the second item, '{2}' for the third item etc.
        /// </summary>
        public string TextFormat
        {
            get => (string)GetValue(TextFormatProperty);
            set
            {
                // No format specified - default to Text.
                if (value == string.Empty)
                    value = "{0}";

                // Commit value to property
                SetValue(TextFormatProperty, value);
            }
        }

        /// <summary>
        /// <para>Gets the control's text after any requested format has been applied.    Often this is the same as <see cref="Text"/>.</para>
        /// <para>A text format must be set via <see cref="TextFormat"/> for this to work.</para>
        /// </summary>
        public string FormattedText => string.Format(TextFormat, Text);

        public bool IsValid { get; set; }

        /// <summary>
        /// txt is null until the edit template's text box has loaded.
        /// </summary>
        public bool IsTextFocused => txt.IsFocused;

        /// <summary>
        /// This runs each time the edit template creates a new text box, so the handler and
        /// reference are renewed per edit session.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Set control to valid
            IsValid = true;

            // Save the text that Escape restores
            oldText = Text;

            // Save the reference of the text-box
            txt = sender as TextBox;

            /// Disable drag-and-drop copying - so that the vars in text can't be modified by mistake
            DataObject.AddCopyingHandler(txt, (object a, DataObjectCopyingEventArgs b) =>
            {
                // Only drag-and-drop copies are cancelled; keyboard copy still works.
                if (b.IsDragDrop)
                    b.CancelCommand();
            });
            txt.Focus();
            // The whole text is selected so that typing replaces it.
            txt.SelectAll();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            FinalizeText();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter: finalize the text 
            if (e.Key == Key.Return)
            {
                // The TextBox binding writes to TextProperty directly and skips the Text setter,
                // so typed text is trimmed here rather than by the setter.
                Text = Text.Trim();
                base.OnLostFocus(e);
                // When IsValid has been cleared, Enter keeps edit mode and reselects the text
                // instead of committing.
                if (!IsValid)
                {
                    txt.Focus();
                    txt.SelectAll();
                    return;
                }
                FinalizeText();
                e.Handled = true;
            }

            // Escape: restore the old value
            if (e.Key == Key.Escape)
            {
                Text = oldText;
                IsInEditMode = false;
                e.Handled = true;
            }
        }

        private void FinalizeText()
        {
            Text = Text.Trim();

            // Fire text changed event
            if (oldText != null)
                if (string.Compare(Text, oldText, true) != 0){
                    OnTextChanged();
                }

            IsInEditMode = false;
        }

        /// <summary>
        /// Returns the control's text as a string.
        /// </summary>
        public override string ToString() => Text;

        private void TextBox_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (IsInEditMode && txt != null)
            {
                // Snapping to text always yields a character index, so a click collapses the
                // selection to a caret there.
                txt.Select(txt.GetCharacterIndexFromPoint(Mouse.GetPosition(txt), true), 0);
            }
        }

        private void TextBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsInEditMode && txt != null)
            {
                // Without snapping, this returns -1 when the pointer is not over a character.
                var idx = txt.GetCharacterIndexFromPoint(Mouse.GetPosition(txt), false);
                if (idx > txt.SelectionStart)
                {
                    if (idx < txt.SelectionStart + txt.SelectionLength - 1)
                    {
                        txt.Cursor = System.Windows.Input.Cursors.IBeam;
                    }
                }
                e.Handled = true;
            }
        }
    }
}
