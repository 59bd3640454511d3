/*
 * Backs an editor for alarm-acknowledgement comment templates: it loads the saved templates into a
 * list, tracks one selected template, and exposes add and delete commands. Adding a template
 * selects it at once, and deleting one moves the selection to a neighbouring template. Every
 * selection change also updates CanEdit.
 */
using System.Collections.ObjectModel;
using System.Linq;
using ObdaLio.Helpers;
using MTCommon;
using LORRIRIA.Reports;

namespace LORRIRIA
{
    /// <summary>
    /// Class to maintain alarm acknowledgement template items
    /// </summary>
    public class AlarmAcknowledgementCommentTemplateVM : NotifyPropertyChangedBase, ISelectedItem<AlarmAcknowledgementCommentTemplate>, IAddRemove
    {
        #region Fields
        private AlarmAcknowledgementCommentTemplate _selectedTemplate;
        private readonly ObservableCollection<AlarmAcknowledgementCommentTemplate> _items;

        private readonly RelayCommand _addCommand;
        private readonly RelayCommand _deleteCommand;
        #endregion

        #region Constructor
        public AlarmAcknowledgementCommentTemplateVM()
        {
            // The saved templates are copied into a new collection, so adding or removing here
            // does not change Preferences.AlarmCommentTemplates itself, though the template
            // objects are shared.
            _items = new ObservableCollection<AlarmAcknowledgementCommentTemplate>(Preferences.AlarmCommentTemplates);

            // Null when no templates are saved, which leaves CanEdit false.
            this.SelectedItem = _items.FirstOrDefault();

            _addCommand = new RelayCommand(AddTemplate);
            // Delete is only enabled while a template is selected, so DeleteTemplate can expect a
            // valid index.
            _deleteCommand = new RelayCommand(DeleteTemplate, CanDeleteTemplate);
        }
        #endregion

        public bool AddOnLoad { get; set; }

        #region Properties
        public bool CanEdit { get { return SelectedItem != null; }}

        public RelayCommand AddCommand { get { return _addCommand; } }
        public RelayCommand RemoveCommand { get { return _deleteCommand; } }
        #endregion

        #region Methods

        private void AddTemplate(object p)
        {
            AlarmAcknowledgementCommentTemplate newTemplate = new AlarmAcknowledgementCommentTemplate();
            newTemplate.Name = Properties.Resources.NewAlarmTemplate;
            this.Items.Add(newTemplate);

            this.SelectedItem = newTemplate;
        }

        private bool CanDeleteTemplate(object p)
        {
            return this.SelectedItem != null;
        }

        private void DeleteTemplate(object p)
        {
            AlarmAcknowledgementCommentTemplate item = this.SelectedItem;
            // The index is read before Remove, so afterwards it points at the item that followed.
            // With 3 items, deleting index 0 selects the old index 1. Deleting index 2 makes the
            // index too large, so the last item is chosen. Deleting the only item selects null.
            int index = this.Items.IndexOf(SelectedItem);

            this.Items.Remove(item);
            //if the index is too large set it to the last or first.
            if (index > this.Items.Count - 1 || this.Items.Count == 0)
            {
                this.SelectedItem = Items.LastOrDefault();
            }
            else
            {
                this.SelectedItem = this.Items[index];
            }
        }
        #endregion

        #region ISelectedItem

        public AlarmAcknowledgementCommentTemplate SelectedItem
        {
            get { return _selectedTemplate; }
            set
            {
                if (object.Equals(_selectedTemplate, value))
                    return;
                _selectedTemplate = value;

                OnPropertyChanged("SelectedItem");
                // CanEdit is computed from SelectedItem, so it must be raised here too.
                OnPropertyChanged("CanEdit");
            }
        }


        public ObservableCollection<AlarmAcknowledgementCommentTemplate> Items
        {
            get { return this._items; }
        }

        #endregion
    }
}
