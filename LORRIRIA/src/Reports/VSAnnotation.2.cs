/*
 * Holds one numbered text annotation that can be serialized and stored under a database key,
 * notifying listeners when its text or index changes through its properties.
 */
using System;
using MTCommon;
using VelleNix;

namespace LORRIRIA.Reports
{
    [Serializable]
    public class VSAnnotation : NotifyPropertyChangedBase, IHaveDatabaseKey
    {
        private string _annotationText;
        private int _Index;

        /// <summary>
        /// Fields are assigned directly, so construction raises no change notifications.
        /// </summary>
        public VSAnnotation(int index, string annotation)
        {
            _annotationText = annotation;
            _Index = index;
        }

        public string AnnotationText
        {
            get { return _annotationText; }
            set
            {
                // Assigning an equal string returns early, so bindings are not notified when
                // nothing changed.
                if (value == _annotationText)
                {
                    return;
                }

                _annotationText = value;
                OnPropertyChanged("AnnotationText");
            }
        }

        public int Index
        {
            get { return _Index; }
            private set
            {
                if (value == _Index)
                {
                    return;
                }

                _Index = value;
                OnPropertyChanged("Index");
            }
        }

        /// <summary>
        /// Unlike the other properties, the database key raises no change notification.
        /// </summary>
        private long _databaseKey;
        public long DatabaseKey
        {
            get { return _databaseKey; }
            
            set { _databaseKey = value; }
        }

    }
}
