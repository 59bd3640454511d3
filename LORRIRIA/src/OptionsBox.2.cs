/*
 * ItemsControl that adds a Title and an IconSource for its template to display. Both are
 * registered as dependency properties in the static constructor, so they accept bindings and
 * styles.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace LORRIRIA
{
    /// <summary>
    /// Items control with a title and an icon.
    /// </summary>
    public class OptionsBox : ItemsControl
    {
        public static readonly DependencyProperty TitleProperty;
        public static readonly DependencyProperty IconSourceProperty;
        static OptionsBox()
        {
            // Title is typed as object so it can hold any content, and it defaults to null.
            TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(OptionsBox), new PropertyMetadata(null));
            IconSourceProperty = DependencyProperty.Register("IconSource", typeof(ImageSource), typeof(OptionsBox), new PropertyMetadata(null));
            // Makes WPF look up a default style keyed to OptionsBox instead of the ItemsControl
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OptionsBox), new FrameworkPropertyMetadata(typeof(OptionsBox)));
        }
        
        public object Title
        {
            get { return this.GetValue(TitleProperty); }
            set { this.SetValue(TitleProperty, value); }
        }

        public ImageSource IconSource
        {
            get { return (ImageSource)this.GetValue(IconSourceProperty); }
            set { this.SetValue(IconSourceProperty, value); }
        }
    }
}
