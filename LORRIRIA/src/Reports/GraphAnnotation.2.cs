/*
 * A serializable graph annotation that holds its text and position. Each property raises a change
 * notification only when its value really changes. GraphAnnotationViewModel stores data-space
 * coordinates in Position.
 */
using VelleNix.Helpers;
using System;
using System.Windows;
using MTCommon;

namespace LORRIRIA.Reports
{
    /// <summary>
    /// Serializable annotation object for <see cref="MTGraph"/>
    /// </summary>
    [Serializable]
    public class GraphAnnotation : NotifyPropertyChangedBase
    {
        #region Constructor
        /// <summary>
        /// Creates a new instance of <see cref="GraphAnnotation"/>
        /// </summary>
        /// <param name="annotation">Annotation text</param>
        public GraphAnnotation(string annotation)
        {
            _annotationText = annotation;
        }
        #endregion Constructor

        #region Properties

        public string AnnotationText
        {
            get { return _annotationText; }
            set
            {
                // Assigning the same string does nothing, so bindings see no notification that
                // changes nothing.
                if (value == _annotationText)
                {
                    return;
                }

                _annotationText = value;
                OnPropertyChanged("AnnotationText");
            }
        }

        public Point Position
        {
            get { return _position; }
            set
            {
                // Point equality compares both X and Y, so a move along only one axis still counts
                // as a change.
                if (value == _position)
                {
                    return;
                }

                _position = value;
                OnPropertyChanged("Position");
            }
        }
        #endregion Properties

        #region Privates
        private string _annotationText;
        /// <summary>
        /// Until it is set, the position is the default point (0, 0).
        /// </summary>
        private Point _position;
        #endregion Privates
    }
}
