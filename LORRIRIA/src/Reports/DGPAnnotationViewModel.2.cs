/*
 * Ties an annotation to one data point of a line graph and keeps its on-screen state in step with
 * that point. The constructor asks the provider to turn the absolute index into a target graph and
 * a relative index, reads the point there, and subscribes to events from the data source, the
 * provider, the normaliser and the annotation. Each data or normaliser change reads the point
 * again into Position. Changes on the annotation are raised again under the same property name,
 * and the provider's Visible changes are raised as Visibility. Delete goes through a nested
 * command that removes the entry keyed by the absolute index.
 */
using System;
using System.Collections.Generic;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using System.Windows.Input;
using System.Windows;

namespace LORRIRIA.Reports
{
    public class DGPAnnotationViewModel : AnnotationViewModel
    {
        public DGPAnnotationViewModel(Graph.DataGraphProvider state, DGPAnnotation annotation, int index, bool isReadOnly = false)
            : base(state.LineBrush, true, isReadOnly)
        {
            _view = state;
            _index = index;

            _annotation = annotation;
            _annotation.PropertyChanged += OnAnnotationPropertyChanged;
            _annotation.VSAnnotation.PropertyChanged += OnAnnotationPropertyChanged;

            // RelativeIndex and TargetGraph must both be set before the next line indexes into the
            // target graph's data source.
            RelativeIndex = state.IndexAbsoluteToRelative(_index, out var targetGraph);
            TargetGraph = targetGraph;
            // Writes the backing field directly, so no Position change is raised during
            // construction.
            _Position = ((IPointDataSource<Point>)TargetGraph.DataSource)[RelativeIndex];

            ((IPointDataSource<Point>)TargetGraph.DataSource).DataChanged += DataSource_DataChanged;
            _view.PropertyChanged += _view_PropertyChanged;
            state.ParentGraph.Normaliser.Changed += Normaliser_Changed;
        }

        public override bool IsSticky { get => _annotation.IsSticky; set => _annotation.IsSticky = value; }

        public int RelativeIndex
        {
            get
            {
                return _RelativeIndex;
            }
            set
            {
                // Equality guards in these setters mean listeners are only told about real
                // changes.
                if (value == _RelativeIndex)
                    return;
                _RelativeIndex = value;
                OnPropertyChanged(nameof(RelativeIndex));
            }
        }

        public LineGraph TargetGraph
        {
            get
            {
                return _TargetGraph;
            }
            set
            {
                if (value == _TargetGraph)
                    return;
                _TargetGraph = value;
                OnPropertyChanged(nameof(TargetGraph));
            }
        }

        /// <summary>
        /// Has no setter and no field; it is read from the provider each time and refreshed only
        /// through _view_PropertyChanged.
        /// </summary>
        public override Visibility Visibility
        {
            get
            {
                return _view.Visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public override Point Position
        {
            get
            {
                return _Position;
            }
            set
            {
                if (value == _Position)
                    return;
                _Position = value;
                OnPropertyChanged(nameof(Position));
            }
        }

        public override Point AnnotationLocation { get => _annotation.AnnotationLocation; set => _annotation.AnnotationLocation = value; }
        public override string AnnotationText { get => _annotation.VSAnnotation.AnnotationText; set => _annotation.VSAnnotation.AnnotationText = value; }

        public DGPAnnotation DGPAnnotation { get => _annotation; }

        protected override ICommand InitializeDeleteCommand()
        {
            // The command gets the absolute _index, not RelativeIndex, as the key to remove.
            return new DeleteCommand(_view.View.Annotations, _index);
        }


        #region Fields

        Graph.DataGraphProvider _view;
        DGPAnnotation _annotation;
        int _RelativeIndex;
        LineGraph _TargetGraph;
        Point _Position;
        readonly int _index;

        #endregion

        public class DeleteCommand : ICommand
        {
            readonly AnnotationDictionary _annotationCollection;
            readonly int _index;

            public DeleteCommand(AnnotationDictionary annotationCollection, int index)
            {
                _annotationCollection = annotationCollection;
                _index = index;
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            /// <summary>
            /// Empty accessors: since CanExecute always returns true, there is never a state change
            /// to report.
            /// </summary>
            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public void Execute(object parameter)
            {
                _annotationCollection.Remove(_index);
            }
        }


        private void Normaliser_Changed(object sender, Graph.GraphRangeChangedEventArgs e)
        {
            // The index stays the same, but normalisation can change the value stored there, so
            // Position is read again.
            Position = ((IPointDataSource<Point>)TargetGraph.DataSource)[RelativeIndex];
        }
        private void _view_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Graph.DataGraphProvider.Visible))
                OnPropertyChanged(nameof(Visibility));
        }

        private void OnAnnotationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Forwards the name unchanged, so property names raised by DGPAnnotation and
            // VSAnnotation must match this view model's property names to refresh bindings.
            OnPropertyChanged(e.PropertyName);
        }

        private void DataSource_DataChanged(object sender, EventArgs e)
        {
            Position = ((IPointDataSource<Point>)TargetGraph.DataSource)[RelativeIndex];
        }
    }
}
