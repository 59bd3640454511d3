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
            // The empty-string default gives an empty header when none is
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
                // The value is cast rather than converted, so a null Header reads back as
                // null.
                return (string)GetValue(HeaderProperty);
            }
            set
            {
                SetValue(HeaderProperty, value);
            }
        }
        #endregion
    }
}
