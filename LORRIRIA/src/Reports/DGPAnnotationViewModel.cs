/*
 * Binds an annotation to one data point of a DataGraphProvider, which it identifies by an absolute
 * index. The constructor turns that index into a graph and a relative index, reads the point's
 * position and subscribes to four sources. Data and normaliser changes re-read the position.
 * Annotation and view changes are relayed as property notifications. IsSticky, AnnotationLocation
 * and AnnotationText read and write straight through to the wrapped annotation, and deleting
 * removes the entry keyed by the absolute index from the view's annotations.
 */
namespace LORRIRIA.Reports
{
    using Microsoft.Research.DynamicDataDisplay;
    using LORRIRIA.Reports.Graph;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;

    public class DGPAnnotationViewModel : AnnotationViewModel
    {
        #region Overrides of AnnotationViewModel

        /// <summary>
        /// The setter raises nothing itself; bindings hear of the change only if the annotation
        /// raises it and the relay in _annotation_PropertyChanged passes it on.
        /// </summary>
        public override bool IsSticky
        {
            get { return _annotation.IsSticky; }
            set { _annotation.IsSticky = value; }
        }

        #endregion

        #region Locals

        private DataGraphProvider _view;
        private DGPAnnotation _annotation;
        /// <summary>
        /// This is the point's position within TargetGraph's data source, not the absolute index
        /// held in _index.
        /// </summary>
        private int _RelativeIndex;
        public int RelativeIndex
        {
            get { return _RelativeIndex; }
            set
            {
                if (value == _RelativeIndex) return;
                _RelativeIndex = value;
                OnPropertyChanged("RelativeIndex");
            }
        }

        #endregion

        private LineGraph _TargetGraph;
        public LineGraph TargetGraph
        {
            get { return _TargetGraph; }
            set
            {
                if (value == _TargetGraph) return;
                _TargetGraph = value;
                OnPropertyChanged("TargetGraph");
            }
        }

        public override Visibility Visibility
        {
            get
            {
                if (_view.Visible)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        private Point _Position;
        public override Point Position
        {
            get { return _Position; }
            set
            {
                if (value == _Position) return;
                _Position = value;
                OnPropertyChanged("Position");
            }
        }

        /// <summary>
        /// Gets or sets the annotation location.
        /// </summary>
        public override Point AnnotationLocation
        {
            get { return _annotation.AnnotationLocation; }
            set { _annotation.AnnotationLocation = value; }
        }

        public override string AnnotationText
        {
            get { return _annotation.VSAnnotation.AnnotationText; }
            set { _annotation.VSAnnotation.AnnotationText = value; }
        }

        /// <summary>
        /// This is the absolute index given to the constructor; it is the key the delete command
        /// removes.
        /// </summary>
        private readonly int _index;

        public DGPAnnotation DGPAnnotation
        {
            get { return _annotation; }
        }


        public DGPAnnotationViewModel(DataGraphProvider state, DGPAnnotation annotation, int index, bool isReadOnly = false)
            : base(state.LineBrush, true, isReadOnly)
        {
            _view = state;
            _index = index;
            _annotation = annotation;
            // Both the annotation and its VSAnnotation are relayed, so a change to AnnotationText,
            // which lives on VSAnnotation, still reaches bindings under its own name.
            _annotation.PropertyChanged += _annotation_PropertyChanged;
            _annotation.VSAnnotation.PropertyChanged += _annotation_PropertyChanged;


// ReSharper disable ExplicitCallerInfoArgument
            LineGraph targetGraph;
            // RelativeIndex and TargetGraph must be set before the next step, which indexes
            // TargetGraph's data source with RelativeIndex.
            RelativeIndex = state.IndexAbsoluteToRelative(_index, out targetGraph);
            TargetGraph = targetGraph;

            // The field is written directly so that no Position notification is raised during
            // construction.
            _Position = ((IPointDataSource<Point>)TargetGraph.DataSource)[RelativeIndex];

            ((IPointDataSource<Point>)TargetGraph.DataSource).DataChanged += DataSource_DataChanged;
            _view.PropertyChanged += _view_PropertyChanged;
            state.ParentGraph.Normaliser.Changed += Normaliser_Changed;
// ReSharper restore ExplicitCallerInfoArgument
        }
        
        /// <summary>
        /// The setter's equality check means a normaliser change that leaves the point's
        /// coordinates unchanged raises no notification.
        /// </summary>
        void Normaliser_Changed(object sender, GraphRangeChangedEventArgs e)
        {
            Position = ((IPointDataSource<Point>)TargetGraph.DataSource)[RelativeIndex];
        }

        protected override ICommand InitializeDeleteCommand()
        {
            // The command captures the annotation collection of whatever view is current when this
            // is called.
            return new DeleteCommand(_view.View.Annotations, _index);
        }

        public class DeleteCommand : ICommand
        {
            private readonly AnnotationDictionary _annotationCollection;
            private readonly int _index;

            public DeleteCommand(AnnotationDictionary annotationCollection, int index)
            {
                _annotationCollection = annotationCollection;
                _index = index;
            }

            #region ICommand Members

            public bool CanExecute(object parameter)
            {
                // CanExecute is always true, and the CanExecuteChanged accessors store no
                // handlers, so subscribers are never told of a change.
                return true;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public void Execute(object parameter)
            {
                _annotationCollection.Remove(_index);
            }

            #endregion
        }

        void _view_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "View")
            {
                // A change to the provider's View is passed on as a VSAnnotation change, and the
                // provider's other properties are not relayed.
                OnPropertyChanged("VSAnnotation");
            }
        }

        void _annotation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }

        void DataSource_DataChanged(object sender, EventArgs e)
        {
            // The position is re-read at the same RelativeIndex, so it follows whatever point now
            // sits at that slot.
            Position = ((IPointDataSource<Point>)TargetGraph.DataSource)[RelativeIndex];
        }

    }
}
