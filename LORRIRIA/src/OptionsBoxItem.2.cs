/*
 * ContentControl with a string Header, drawn by its own default style.
 */
using System.Windows.Controls;
using System.Windows;

namespace LORRIRIA
{
    public class OptionsBoxItem : ContentControl
    {
        public static readonly DependencyProperty HeaderProperty;

        static OptionsBoxItem()
        {
            // Header defaults to an empty string, and a change to it triggers a re-render.
            HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(OptionsBoxItem), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));
            // Makes WPF look up a default style keyed to OptionsBoxItem.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OptionsBoxItem), new FrameworkPropertyMetadata(typeof(OptionsBoxItem)));
        }
        
        public string Header
        {
            get { return this.GetValue(HeaderProperty).ToString(); }
            set { this.SetValue(HeaderProperty, value); }
        }
    }
}
