/*
 * A serializable note for a graph that holds its text and a Point position. Both setters store a
 * new value and raise a change notification through the base class only when it differs from the
 * stored one.
 */
using System;
using System.Windows;
 
 using MTCommon;
namespace LORRIRIA.Reports
{
    [Serializable]
    public class GraphAnnotation : NotifyPropertyChangedBase
    {
        string  _annotationText;
        Point   _position;
 
        /// <summary>
        /// Position is not set here, so it starts as the default Point (0,0) until assigned.
        /// </summary>
        public GraphAnnotation(string   annotation)
        {
             _annotationText   = annotation;
        }
        
        public  string   AnnotationText 
        {
            get { return    _annotationText ; }
            set
            {
                // Assigning the same text again returns early, so listeners get no event for a
                // value that did not change.
                if  (value  ==  _annotationText)   return;
                _annotationText =  value;
                OnPropertyChanged("AnnotationText");
            }
        }
    
        public Point    Position
        {
            get { return    _position; }
            set
            {
                if  (value  ==   _position)  return;
                _position       =   value;
                OnPropertyChanged("Position");
            }
        }
    }
}
