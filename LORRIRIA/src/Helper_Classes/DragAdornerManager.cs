/*
 * Static manager for one drag preview adorner shared by the whole application. ViewLayer must be
 * set first. Callers then call Update on each drag event with the pointer position, the dragged
 * object and a format text. Changing Source or PreviewText creates the adorner once both are set,
 * or refreshes its caption, where {0} in PreviewText becomes Source.PreviewName. DestroyAdorner
 * defers the teardown through the dispatcher.
 */
using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows;
using System.Windows.Threading;

namespace LORRIRIA.Helper_Classes
{

    public static class DragAdornerManager
    {
        static DragAdorner _adorner;
        static UIElement _viewLayer;
        static Point oldPoint;
        static bool _isDragging;
        static IDragPreviewImage _source;
        static string _target;

        public static UIElement ViewLayer
        {
            get { return _viewLayer; }
            set { _viewLayer = value; }
        }

        public static void UpdatePosition(Point pos)
        {
            //
            // can only update if an _adorner exists
            //
            if (_adorner != null)
            {
                _adorner.UpdatePosition(pos.X, pos.Y);
                // oldPoint only moves while an adorner exists.
                oldPoint = pos;
            }
        }
        public static void Update(Point position, object source, IAcceptDragPreviews target)
        {
            Update(position, source, target.PreviewText);
        }

        public static void Update(Point position, object source, string target)
        {
            _isDragging = true;
            if(position != oldPoint)
            {
                DragAdornerManager.UpdatePosition(position);
            }

            // For an array of dragged objects, only the first one drives the preview.
            if (source is object[])
                source = ((object[])source)[0];

            if (source is IDragPreviewImage && source != _source)
            {
                Source = (IDragPreviewImage)source;
            }

            // Assigning through the property runs UpdateAdorner only when the text actually
            // changes.
            if (target != PreviewText)
            {
                PreviewText = target;
            }
        }

        public static bool IsVisible
        {
            get { return _adorner != null; }
        }

        #region Private Methods

        private static void UpdateAdorner()
        {
            if (_adorner == null)
            {
                if(Source != null && PreviewText != null)
                {
                 // The starting point is the mouse position relative to ViewLayer.
                 _adorner = new DragAdorner(Source.PreviewImage, 
                    string.Format(PreviewText, Source.PreviewName), 
                    ViewLayer, 
                    AdornerLayer.GetAdornerLayer(ViewLayer), 
                    Mouse.GetPosition(ViewLayer));
                }
            }
            else
            {
                _adorner.Content.Caption = string.Format(PreviewText, Source.PreviewName);
            }
        }

        public static void DestroyAdorner()
        {
            _isDragging = false; 
            // The teardown runs later; an Update that arrives before it sets _isDragging back to
            // true, so the adorner is kept, for example when the drag leaves one element and
            // enters another.
            ViewLayer.Dispatcher.BeginInvoke(new Action(() => 
                {
                    if(!_isDragging) RealTreeViewItem_DragLeave();
                }));
        }

        private static void RealTreeViewItem_DragLeave()
        {
            if (_adorner != null)
                _adorner.Destroy();
            _adorner = null;
            // Clearing the fields means the next drag's first Update passes the change checks and
            // builds a new adorner.
            _source = null;
            _target = null;
        }

        #endregion

        #region Properties

        public static IDragPreviewImage Source
        {
            get { return _source; }
            set
            {
                // Setting the same value again does nothing, so the adorner is not rebuilt or
                // re-captioned.
                if (_source != value)
                {
                    _source = value;
                    UpdateAdorner();
                }
            }
        }

        public static string PreviewText
        {
            get { return _target; }
            set
            {
                if (_target != value)
                {
                    _target = value;
                    UpdateAdorner();
                }
            }
        }

        #endregion
    }
}
