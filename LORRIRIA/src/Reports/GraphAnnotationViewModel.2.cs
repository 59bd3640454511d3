/*
 * Adapts a GraphAnnotation to the AnnotationViewModel contract so an MTGraph can show it. Text and
 * position are read from and written to the wrapped annotation. Drag movements arrive as
 * screen-space offsets through AnnotationLocation and are turned into data coordinates through the
 * chart viewport's transform. Deleting removes the wrapped annotation from the graph's annotation
 * list.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using LORRIRIA.Reports.Graph;
using MTCommon;
using System.Collections.Generic;
using System.Windows.Controls;

namespace LORRIRIA.Reports
{
    public class GraphAnnotationViewModel : AnnotationViewModel
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of <see cref="GraphAnnotationViewModel"/>
        /// </summary>
        /// <param name="graph">The <see cref="MTGraph"/> to associate this annotation with</param>
        /// <param name="annotation">The <see cref="GraphAnnotation"/> to display</param>
        public GraphAnnotationViewModel(Graph.MTGraph graph, GraphAnnotation annotation)
            : base(Brushes.Black, false, false)
        {
            _graph = graph;
            _annotation = annotation;
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Stickiness is held on this view model, not on the serialized annotation, and starts as
        /// true.
        /// </summary>
        public override bool IsSticky
        {
            get { return _isSticky; }
            set
            {
                if (_isSticky == value)
                {
                    return;
                }

                _isSticky = value;
                OnPropertyChanged("IsSticky");
            }
        }

        public override Visibility Visibility
        {
            get
            {
                // These annotations cannot be hidden through this property.
                return Visibility.Visible;
            }
        }

        public override System.Windows.Point Position
        {
            get { return _annotation.Position; }
            set
            {
                if (_annotation.Position == value)
                {
                    return;
                }

                _annotation.Position = value;
                // The wrapped annotation raises its own Position notification. This one notifies
                // bindings that are attached to the view model.
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// The getter always returns (0, 0), so any value assigned here acts as an offset from the
        /// current position.
        /// </summary>
        public override System.Windows.Point AnnotationLocation
        {
            get { return new System.Windows.Point(0.0, 0.0); }
            set
            {
                var transform = _graph.Chart.Viewport.Transform;

                // For example, a position at screen point (100, 50) with offset (5, -3) becomes
                // screen point (105, 47), which is then mapped back to data coordinates.
                var position = Position.DataToScreen(transform);
                var newPoint = new System.Windows.Point(position.X + value.X, position.Y + value.Y);
                // Assigning through Position, not the field, raises the change notifications.
                Position = newPoint.ScreenToData(transform);
            }
        }

        public override string AnnotationText
        {
            get { return _annotation.AnnotationText; }
            // No change check or notification happens here. Only the wrapped annotation's setter
            // raises AnnotationText.
            set { _annotation.AnnotationText = value; }
        }

        public GraphAnnotation Annotation
        {
            get
            {
                return _annotation;
            }
        }

        #endregion Properties

        #region Methods

        protected override ICommand InitializeDeleteCommand()
        {
            // The command captures the graph's Annotations list as it is at the time of this call.
            return new DeleteAnnotationCommand(_graph.Annotations, this._annotation);
        }

        /// <summary>
        /// Removes one annotation from a list. It can always run, so it never raises
        /// CanExecuteChanged.
        /// </summary>
        public class DeleteAnnotationCommand : ICommand
        {
            private readonly IList<GraphAnnotation> _annotations;
            private readonly GraphAnnotation _annotation;

            public DeleteAnnotationCommand(IList<GraphAnnotation> annotations, GraphAnnotation annotation)
            {
                _annotations = annotations;
                _annotation = annotation;
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged
            {
                // Handlers are thrown away because the command's ability to run never changes.
                add { }
                remove { }
            }

            public void Execute(object parameter)
            {
                // If the annotation is no longer in the list, running the command again does
                // nothing.
                if (_annotations.Contains(_annotation))
                {
                    _annotations.Remove(_annotation);
                }
            }
        }
        #endregion Methods

        #region Privates
        private Graph.MTGraph _graph;
        private GraphAnnotation _annotation;
        private bool _isSticky = true;
        #endregion Privates
    }
}
