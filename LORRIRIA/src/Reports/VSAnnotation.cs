/*
 * Holds one annotation's text and its index, and raises a property-change notification only when
 * either is set to a different value. It also carries a database key that is stored without any
 * notification.
 */
using VelleNix.Helpers;
using System;
using VelleNix;
using MTCommon;

namespace LORRIRIA.Reports
{
    [Serializable]
    public class VSAnnotation : NotifyPropertyChangedBase, IHaveDatabaseKey
    {
        #region Members

        private string _annotationText;
        private int _Index;
        private long _databaseKey;

        #endregion Members

        #region Constructor(s)

        /// <summary>
        /// Assigns the fields directly, so construction raises no notifications, and the database
        /// key starts at zero.
        /// </summary>
        public VSAnnotation(int index, string annotation)
        {
            _annotationText = annotation;
            _Index = index;

        }
        #endregion Constructor(s)

        #region Properties
        public string AnnotationText
        {
            get { return _annotationText; }
            set
            {
                // String == compares content, so assigning equal text returns early without a
                // notification.
                if (value == _annotationText) return;
                _annotationText = value;
                OnPropertyChanged("AnnotationText");
            }
        }

        public int Index
        {
            get { return _Index; }
            private set
            {
                if (value == _Index) return;
                _Index = value;
                OnPropertyChanged("Index");
            }
        }
        public long DatabaseKey
        {
            get { return _databaseKey; }
            // Unlike the other properties, setting the key raises no change notification.
            set { _databaseKey = value; }
        }
        #endregion
    } 
}
