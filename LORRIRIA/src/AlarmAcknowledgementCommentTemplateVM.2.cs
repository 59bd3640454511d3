/*
 * View model for editing the list of alarm acknowledgement comment templates. It copies the
 * templates from Preferences into its own collection, keeps one selected template, and exposes add
 * and delete commands that change the list and move the selection. Changing the selection also
 * reports CanEdit, which follows it.
 */
using System.Collections.ObjectModel;
using System.Linq;
using LORRIRIA.Reports;
using ObdaLio.Helpers;
using MTCommon;

namespace LORRIRIA
{
    public class AlarmAcknowledgementCommentTemplateVM : NotifyPropertyChangedBase, ISelectedItem<AlarmAcknowledgementCommentTemplate>, IAddRemove
    {
        #region Fields
        private AlarmAcknowledgementCommentTemplate _selectedTemplate;
        private readonly ObservableCollection<AlarmAcknowledgementCommentTemplate> _items;
        private readonly RelayCommand _addCommand, _deleteCommand;
        bool _addOnLoad;
        #endregion Fields

        public AlarmAcknowledgementCommentTemplateVM()
        {
            // The collection copies the templates, so adding or deleting here leaves
            // Preferences.AlarmCommentTemplates unchanged; an empty source leaves no selection.
            _items = new ObservableCollection<AlarmAcknowledgementCommentTemplate>(Preferences.AlarmCommentTemplates);
            SelectedItem = _items.FirstOrDefault();
            _addCommand = new RelayCommand(AddTemplate);
            _deleteCommand = new RelayCommand(DeleteTemplate, CanDeleteTemplate);            
        }

        public bool AddOnLoad
        {
            get { return _addOnLoad; }
            set { _addOnLoad = value; }
        }


        public bool CanEdit
        {
            get { return SelectedItem != null; }
        }

        public RelayCommand AddCommand
        {
            get { return _addCommand; }
        }

        public RelayCommand RemoveCommand
        {
            get { return _deleteCommand; }
        }

        private void AddTemplate(object param)
        {
            var t = new AlarmAcknowledgementCommentTemplate();
            t.Name = Properties.Resources.NewAlarmTemplate;
            Items.Add(t);
            SelectedItem = t;
        }

        private bool CanDeleteTemplate(object param)
        {
            return SelectedItem != null; 
        }

        /// <summary>
        /// Keeps the selection at the same position after the delete, falling back to the new last
        /// item. With A, B, C: deleting B at index 1 selects C, which is now at index 1. Deleting C
        /// at index 2 leaves two items, so 2 &gt; 1 and B, the last, is selected. Deleting the only
        /// item selects null.
        /// </summary>
        private void DeleteTemplate(object param)
        {
            var temp = SelectedItem;
            var index = Items.IndexOf(SelectedItem);
            Items.Remove(temp);
            if (index > Items.Count - 1 || Items.Count == 0)
            {
                SelectedItem = Items.LastOrDefault();
                return;
            }

            SelectedItem = Items[index];
        }

        #region ISelectedItem<Template> Members

        public AlarmAcknowledgementCommentTemplate SelectedItem
        {
            get
            {
                return _selectedTemplate;
            }
            set
            {
                // Setting the same template again raises no notifications.
                if (object.Equals(this._selectedTemplate, value))
                    return;
                this._selectedTemplate = value;
                OnPropertyChanged("SelectedItem");
                OnPropertyChanged("CanEdit");
            }
        }

        #endregion

        public ObservableCollection<AlarmAcknowledgementCommentTemplate> Items
        {
            get { return _items; }
        }

    }
}
