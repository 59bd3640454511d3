/*
 * Holds one graph note, its text and a point, where each property setter stores the new value and
 * raises a change notification only when it differs from the stored one.
 */
using MTCommon;
using LORRIRIA.Reports.Graph;
using System;
using System.Windows;

namespace LORRIRIA.Reports
{
    [Serializable]
    public class GraphAnnotation : NotifyPropertyChangedBase
    {
        private string _annotationText;
        /// <summary>
        /// Starts at (0,0) until set, since the constructor takes only the text.
        /// </summary>
        private Point _position;

        public GraphAnnotation(string annotation)
        {
            _annotationText = annotation;
        }

        public string AnnotationText
        {
            get => _annotationText;
            set
            {
                if (value == _annotationText) return;
                _annotationText = value;
                OnPropertyChanged("AnnotationText");
            }
        }

        public Point Position
        {
            get => _position;
            set
            {
                // Point equality compares X and Y, so assigning the same coordinates again raises
                // nothing.
                if (value == _position) return;
                _position = value;
                OnPropertyChanged("Position");
            }
        }
    }
}
