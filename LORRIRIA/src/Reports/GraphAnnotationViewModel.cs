/*
 * Wraps a GraphAnnotation for display on an MTGraph, passing Position and AnnotationText straight
 * through to that stored model object. Dragging arrives through AnnotationLocation as a
 * screen-space shift, which is applied with the chart viewport transform and stored back in data
 * coordinates. The delete command removes the model from the graph's annotation list.
 */
using LORRIRIA.Reports.Graph;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace LORRIRIA.Reports
{
    public class GraphAnnotationViewModel : AnnotationViewModel
    {
        MTGraph _graph;
        GraphAnnotation _annotation;
        private bool _isSticky = true;

        public override Boolean IsSticky
        {
            get => _isSticky;
            set
            {
                if (_isSticky == value) return;
                _isSticky = value;
                OnPropertyChanged("IsSticky");
            }
        }

        public GraphAnnotationViewModel(MTGraph graph, GraphAnnotation annotation) : base(Brushes.Black, false, false)
        {
            _graph = graph;
            _annotation = annotation;
        }

        /// <summary>
        /// Always visible, whatever the annotation's state.
        /// </summary>
        public override Visibility Visibility => Visibility.Visible;

        public override Point Position
        {
            get => _annotation.Position;
            set
            {
                // The model raises its own notification too; this one informs listeners bound to
                // the view model.
                if (_annotation.Position == value) return;
                _annotation.Position = value;
                OnPropertyChanged("Position");
            }
        }

        public override Point AnnotationLocation
        {
            get
            {
                // The getter always gives the origin, so each value set is treated as a shift from
                // the current spot, not an absolute location.
                return new Point(0, 0);
            }
            set
            {
                var transform = _graph.Chart.Viewport.Transform;
                var pos = Position.DataToScreen(transform);
                // Example: a note drawn at screen (100, 50) and set with (5, -3) moves to (105,
                // 47) before being converted back to data units.
                var newPos = new Point(pos.X + value.X, pos.Y + value.Y);
                Position = newPos.ScreenToData(transform);
            }
        }

        /// <summary>
        /// No notification is raised here; only the wrapped model raises one when the text changes.
        /// </summary>
        public override string AnnotationText { get => _annotation.AnnotationText; set => _annotation.AnnotationText = value; }

        public GraphAnnotation Annotation => _annotation;

        protected override ICommand InitializeDeleteCommand()
        {
            return new DeleteAnnotationCommand(_graph.Annotations, _annotation);
        }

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
                // Deletion is always allowed, so CanExecuteChanged below ignores its subscribers.
                return true;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public void Execute(object parameter)
            {
                // The Contains check makes a repeated delete a no-op.
                if (_annotations.Contains(_annotation))
                    _annotations.Remove(_annotation);
            }
        }
    }
}
