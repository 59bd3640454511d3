/*
 * Supplies a drag preview for an external file: only the file name from the given path, and one
 * device icon that all instances share.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace LORRIRIA.Helper_Classes
{
    public class ExternalFilePreviewImageSurrogate : IDragPreviewImage
    {
        #region Fields

        /// <summary>
        /// Static, so it is loaded from the Resources pack URI on first access and reused by every
        /// instance after that.
        /// </summary>
        private static ImageSource _previewImage;

        private string _previewName;

        #endregion

        public ExternalFilePreviewImageSurrogate(string previewName)
        {
            // Keeps only the last path segment, e.g. "C:\data\log.csv" becomes "log.csv"; a path
            // that ends in a separator gives an empty name.
            _previewName = System.IO.Path.GetFileName(previewName);
        }

        #region Properties

        public ImageSource PreviewImage
        {
            get
            {
                if (_previewImage == null)
                {
                    _previewImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources;component/Images/WorkspaceItem_Device.png"));
                }
                return _previewImage;
            }
        }

        public string PreviewName
        {
            get { return _previewName; }
        }

        #endregion
    }
}
