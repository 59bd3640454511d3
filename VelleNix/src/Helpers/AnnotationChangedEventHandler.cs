/*
 * Callback signature passing the changed annotation's reading value and its event arguments.
 */
using VelleNix.Configuration;

namespace VelleNix.Helpers
{
    internal delegate void AnnotationChangedEventHandler(Device.ReadingValue annotationValue, AnnotationChangedEventArgs e);
}
