/*
 * Defines an ItemsControl that adds an object Title and an ImageSource IconSource, both stored as
 * dependency properties so they can be bound and styled. The static constructor registers both
 * with a null default and points the default style key at the OptionsBox type, so the template
 * comes from the style keyed by that type. The CLR properties only forward to GetValue and
 * SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LORRIRIA
{
    public class OptionsBox : System.Windows.Controls.ItemsControl
    {
        public static readonly DependencyProperty TitleProperty;
        public static readonly DependencyProperty IconSourceProperty;

        /// <summary>
        /// Constructor.
        /// </summary>
        static OptionsBox()
        {
            TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(OptionsBox), new PropertyMetadata(null));
            IconSourceProperty = DependencyProperty.Register("IconSource", typeof(ImageSource), typeof(OptionsBox), new PropertyMetadata(null));

            // Without this override the control would keep using the ItemsControl style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(OptionsBox), new FrameworkPropertyMetadata(typeof(OptionsBox)));
        }


        #region Properties

        /// <summary>
        /// Gets or sets header title.
        /// </summary>
        public object Title
        {
            get
            {
                return GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets icon source.
        /// </summary>
        public ImageSource IconSource
        {
            get
            {
                return (ImageSource)GetValue(IconSourceProperty);
            }
            set
            {
                SetValue(IconSourceProperty, value);
            }
        }

        #endregion

    }
}
