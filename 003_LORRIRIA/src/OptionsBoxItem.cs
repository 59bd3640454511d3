using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA
{
    public class OptionsBoxItem : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty;

        /// <summary>
        /// Constructor.
        /// </summary>
        static OptionsBoxItem()
        {
            // The empty-string default keeps the getter's ToString from failing when no header is
            // set. AffectsRender redraws the item when the header changes.
            HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(OptionsBoxItem), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender));

            // The template is taken from the default style keyed on OptionsBoxItem.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(OptionsBoxItem), new FrameworkPropertyMetadata(typeof(OptionsBoxItem)));
        }


        #region Properties

        /// <summary>
        /// Gets or sets header title.
        /// </summary>
        public string Header
        {
            get
            {
                // Setting Header to null makes this getter throw, because ToString is called on a
                // null value.
                return GetValue(HeaderProperty).ToString();
            }
            set
            {
                SetValue(HeaderProperty, value);
            }
        }
        #endregion
    }
}
