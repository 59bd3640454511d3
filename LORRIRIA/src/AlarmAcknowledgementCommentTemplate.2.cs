/*
 * Defines a named comment template and a view model that edits a list of such templates. At
 * construction the view model copies the templates in Preferences.AlarmCommentTemplates into its
 * own ObservableCollection, so adds and deletes change that new collection and not the preferences
 * one. The templates are reference objects, so edits to a template's name or comments are seen
 * through both collections. The current selection drives CanEdit and whether RemoveCommand is
 * enabled, and AddCommand and RemoveCommand run AddTemplate and DeleteTemplate.
 */
using LORRIRIA.Reports;
using MTCommon;
using VelleNix.Helpers;
using ObdaLio.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LORRIRIA
{
#pragma warning disable S4038 // Classes should be marked as '[Serializable]' since their base type is marked as '[Serializable]'
    /// <summary>
    /// A reusable comment text stored under a display name; both properties notify only when the
    /// value actually changes.
    /// </summary>
    [System.Serializable]
    public class AlarmAcknowledgementCommentTemplate : NotifyPropertyChangedBase
#pragma warning restore S4038 // Classes should be marked as '[Serializable]' since their base type is marked as '[Serializable]'
    {
        private string _name;
        private string _comments;

        public string Name
        {
            get { return _name; }
            set
            {
                if (Equals(_name, value)) return;
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Comments
        {
            get { return _comments; }
            set
            {
                if (Equals(_comments, value)) return;
                _comments = value;
                OnPropertyChanged("Comments");
            }
        }
    }

    public class AlarmAcknowledgementCommentTemplateVM : NotifyPropertyChangedBase, ISelectedItem<AlarmAcknowledgementCommentTemplate>, IAddRemove
    {
        private AlarmAcknowledgementCommentTemplate _selectedTemplate;
        private readonly ObservableCollection<AlarmAcknowledgementCommentTemplate> _items;
        private readonly RelayCommand _addCommand;
        private readonly RelayCommand _deleteCommand;

        public AlarmAcknowledgementCommentTemplateVM()
        {
            // Fills a new collection with the preference templates; the first one becomes the
            // selection, or null when there are none.
            _items = new ObservableCollection<AlarmAcknowledgementCommentTemplate>(Preferences.AlarmCommentTemplates);
            SelectedItem = _items.FirstOrDefault();
            _addCommand = new RelayCommand(AddTemplate);
            // The delete command is given CanDeleteTemplate as its enable check; the add command
            // has none.
            _deleteCommand = new RelayCommand(DeleteTemplate, CanDeleteTemplate);
        }

#pragma warning disable S2933 // Fields that are only assigned in the constructor should be "readonly"
        private bool _addOnLoad = false;
#pragma warning restore S2933 // Fields that are only assigned in the constructor should be "readonly"

        public bool AddOnLoad
        {
            get { return _addOnLoad; }
            set { _addOnLoad = value; }
        }

        /// <summary>
        /// Bindings re-read this only because the SelectedItem setter also raises a CanEdit
        /// notification.
        /// </summary>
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

        private void AddTemplate(object obj)
        {
            var template = new AlarmAcknowledgementCommentTemplate();
            // New templates start with the localized placeholder name and null comments.
            template.Name = Properties.Resources.NewAlarmTemplate;

            Items.Add(template);
            // Selecting the new template straight away makes it the one being edited.
            SelectedItem = template;
        }

        /// <summary>
        /// Enables RemoveCommand only while a template is selected.
        /// </summary>
        private bool CanDeleteTemplate(object obj)
        {
            return SelectedItem != null;
        }

        private void DeleteTemplate(object obj)
        {
            AlarmAcknowledgementCommentTemplate curSelected = SelectedItem;

            // The index is taken before removal so the item that slides into the vacated slot
            // becomes the next selection. Example: deleting index 1 of three leaves two, and index
            // 1 now selects the former third item; deleting index 2 of three leaves Count 2, so 2
            // > 1 and the new last item is selected; deleting the only item selects null.
            int index = Items.IndexOf(SelectedItem);
            Items.Remove(curSelected);
            if (index > Items.Count - 1 || Items.Count == 0)
                SelectedItem = Items.LastOrDefault();
            else
                SelectedItem = Items[index];
        }

        public AlarmAcknowledgementCommentTemplate SelectedItem
        {
            get { return _selectedTemplate; }
            set
            {
                if (Equals(_selectedTemplate, value)) return;
                _selectedTemplate = value;
                OnPropertyChanged("SelectedItem");
                // CanEdit depends on SelectedItem, so it is announced with every selection change.
                OnPropertyChanged("CanEdit");
            }
        }

        public ObservableCollection<AlarmAcknowledgementCommentTemplate> Items
        {
            get { return _items; }
        }
    }

}
