using System;
using System.Windows;
using System.Windows.Controls;
using MTCommon.Extensions;

namespace LORRIRIA
{
    /// <summary>
    /// A combo box listing the values of EnumType. With UseDisplayAttributes each value shows the
    /// text of its description attribute, otherwise its name. SelectedValue is the enum value and is
    /// kept when the list is rebuilt.
    /// </summary>
    public class EnumComboBox : ComboBox
    {
        public static readonly DependencyProperty EnumTypeProperty = DependencyProperty.Register(
            "EnumType", typeof(Type), typeof(EnumComboBox), new PropertyMetadata(null, OnListChanged));

        public static readonly DependencyProperty UseDisplayAttributesProperty = DependencyProperty.Register(
            "UseDisplayAttributes", typeof(bool), typeof(EnumComboBox), new PropertyMetadata(true, OnListChanged));

        public EnumComboBox()
        {
            SelectedValuePath = "Value";
        }

        public Type EnumType
        {
            get { return (Type)GetValue(EnumTypeProperty); }
            set { SetValue(EnumTypeProperty, value); }
        }

        public bool UseDisplayAttributes
        {
            get { return (bool)GetValue(UseDisplayAttributesProperty); }
            set { SetValue(UseDisplayAttributesProperty, value); }
        }

        private static void OnListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EnumComboBox)d).Fill();
        }

        /// <summary>
        /// The texts are read again on every rebuild, so a rebuild after a language change shows
        /// the new language.
        /// </summary>
        private void Fill()
        {
            object selected = SelectedValue;
            Items.Clear();
            if (EnumType != null)
            {
                foreach (Enum value in Enum.GetValues(EnumType))
                    Items.Add(new EnumItem(value, UseDisplayAttributes ? value.GetDescription() : value.ToString()));
            }
            SelectedValue = selected;
        }

        public sealed class EnumItem
        {
            public EnumItem(Enum value, string text)
            {
                Value = value;
                Text = text;
            }

            public Enum Value { get; private set; }

            public string Text { get; private set; }

            public override string ToString()
            {
                return Text;
            }
        }
    }
}
