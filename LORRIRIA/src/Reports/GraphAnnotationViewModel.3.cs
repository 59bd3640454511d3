/*
 * Wraps a GraphAnnotation for the annotation layer over an MTGraph. Text and position are read
 * from and written straight to the wrapped annotation, so the view model keeps no copy of them. A
 * drag arrives as a screen-pixel offset through AnnotationLocation and is turned into a new
 * data-space Position using the chart viewport's transform. Deleting removes the annotation from
 * the graph's Annotations list.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
 using LORRIRIA.Reports.Graph;
 using Microsoft.Research.DynamicDataDisplay;
namespace LORRIRIA.Reports
{
    public class GraphAnnotationViewModel   :   AnnotationViewModel
    {
        private MTGraph         _graph;
        private GraphAnnotation _annotation;
        private bool        _isSticky   =   true;


        public  GraphAnnotationViewModel(MTGraph    graph,  GraphAnnotation     annotation) : base(Brushes.Black,       false,  false)
        {
            _graph          =   graph;
            _annotation     =   annotation;
        }

        public  override    bool    IsSticky    {
            get { return    _isSticky;      }
            set
            {
                if  (value  ==  _isSticky)  return;
                _isSticky       =   value;
                OnPropertyChanged("Sticky");
            }
        }

        /// <summary>
        /// Read-only and always Visible, so these annotations cannot be hidden through this
        /// property.
        /// </summary>
        public  override    Visibility  Visibility  {
            get { return    Visibility.Visible; }
        }

        public  override    Point       Position    {
            get { return    _annotation.Position;   }
            set
            {
                if  (_annotation.Position   ==  value)  return;
                _annotation.Position    =   value;
                // The wrapped annotation raises its own Position event as well, so both its
                // listeners and this view model's listeners are told.
                OnPropertyChanged("Position");
            }
        }

        public  override    Point       AnnotationLocation
        {
            // The getter always returns (0,0), so every value assigned below is an offset from the
            // current position rather than an absolute location.
            get { return                new Point(0,  0);   }
            set
            {
                // The cast requires Chart to be a Plotter2D; any other object throws
                // InvalidCastException.
                CoordinateTransform     t           =   ((Plotter2D)_graph.Chart).Viewport.Transform;
                Point                   currScreen  =   Position.DataToScreen(t);
                // Example: if Position maps to screen (100,50) and the offset is (10,-5), the new
                // screen point is (110,45), which is then mapped back to data coordinates.
                Point                   newScreen   =   new Point(currScreen.X + value.X,   currScreen.Y    + value.Y);
                Position    =   newScreen.ScreenToData(t);
            }
        }

        public  override    string      AnnotationText  {
            get { return                _annotation.AnnotationText;     }
            // There is no equality check or notification here; the annotation's own setter skips
            // unchanged text.
            set { _annotation.AnnotationText    =   value;  }
        }

        public                    GraphAnnotation     Annotation
        {
            get { return                _annotation;    }
        }

        protected  override    ICommand    InitializeDeleteCommand()
        {
            // The command is bound to the graph's list and this annotation once, when it is
            // created.
            return      new     DeleteAnnotationCommand(this._graph.Annotations,    this._annotation);
        }

        public  class   DeleteAnnotationCommand : ICommand
        {
            private readonly    System.Collections.Generic.IList<GraphAnnotation>   _annotations;
            private readonly    GraphAnnotation                                     _annotation;

            public  DeleteAnnotationCommand(        System.Collections.Generic.IList<GraphAnnotation>       annotations,
                                                    GraphAnnotation                                         annotation)
            {
                 _annotations         =  annotations;
                 _annotation     =   annotation;
            }

            public  bool    CanExecute(object   parameter)
            {
                // Deletion is always allowed, so the add and remove accessors below discard
                // handlers because availability never changes.
                return true;
            }
            
            public  event   EventHandler    CanExecuteChanged {
                add
                {
                }
                
                remove
                {
                }
            }

            public  void    Execute(object  parameter)
            {
                // The Contains check makes a second Execute a no-op once the annotation has
                // already been removed.
                if      (_annotations.Contains(_annotation))
                {
                    _annotations.Remove(_annotation);
                }
            }
        }
    }

}
