/*
 * Serializable annotation state that pairs a VSAnnotation, which is left out of serialization,
 * with a label offset and a sticky flag. Both of those raise change notification only when their
 * value actually changes.
 */
using System;
using System.Windows;

using VelleNix.Units;


namespace LORRIRIA.Reports
{
    [Serializable]
    public class DGPAnnotation : VelleNix.Helpers.NotifyPropertyChangedBase
    {
        #region Fields

        /// <summary>
        /// Because the field is NonSerialized, it is not written, and after deserialization it is
        /// null until assigned again.
        /// </summary>
        [NonSerialized]
        private VSAnnotation _VSAnnotation;
        private Point _annotationLocation;
        private bool _IsSticky;

        #endregion

        #region Constructors

        public DGPAnnotation(VSAnnotation annotation)
        {
            _VSAnnotation = annotation;

            Random r = new Random();
            // Each coordinate is NextDouble() * 200 − 100, so the label starts at a random offset
            // in [−100, 100) on both axes; for example, 0.75 gives 50.
            AnnotationLocation = new Point((r.NextDouble() * 200 - 100), 
                                            r.NextDouble() * 200 - 100);
        }

        #endregion

        #region Properties

        public VSAnnotation VSAnnotation
        {
            get => _VSAnnotation;
            set => _VSAnnotation = value;
        }

        public Point AnnotationLocation
        {
            get => _annotationLocation;
            set
            {
                if (value == _annotationLocation)
                    return;
                _annotationLocation = value;
                OnPropertyChanged(nameof(AnnotationLocation));
            }
        }

        public bool IsSticky
        {
            get => _IsSticky;
            set
            {
                if (value == _IsSticky) return;

                _IsSticky = value;
                OnPropertyChanged(nameof(IsSticky));
            }
        }

        #endregion
    }
}
