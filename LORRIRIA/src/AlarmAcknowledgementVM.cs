/*
 * Backs the acknowledgement dialog: Action and Comments read and write a private
 * AlarmAcknowledgement, while CommentTemplates returns the preferences collection itself. Choosing
 * a template overwrites Comments with that template's text, which the user can then still edit.
 */
using System;
using System.Collections.ObjectModel;
using LORRIRIA.Helper_Classes;
using MTCommon;

namespace LORRIRIA
{
    public class AlarmAcknowledgementVM : ViewModelViewServiceBase
    {
        private AlarmAcknowledgement _acknowledgement;
        private AlarmAcknowledgementCommentTemplate _selectedCommentTemplate;

        public AlarmAcknowledgementVM(ViewService service) : base(service)
        {
            _acknowledgement = new AlarmAcknowledgement();
        }

        public string Action
        {
            get { return _acknowledgement.ActionName; }
            set
            {
                _acknowledgement.ActionName = value;
                // Raised under the view model's own property names, because the wrapped object
                // notifies only its own listeners and under its own names.
                OnPropertyChanged("Action");
            }
        }

        public string Comments
        {
            get { return _acknowledgement.Comments; }
            set
            {
                _acknowledgement.Comments = value;
                OnPropertyChanged("Comments");
            }
        }

        public ObservableCollection<AlarmAcknowledgementCommentTemplate> CommentTemplates
        {
            get { return Preferences.AlarmCommentTemplates; }
        }

        public AlarmAcknowledgementCommentTemplate SelectedTemplate
        {
            get { return _selectedCommentTemplate; }
            set
            {
                if (Equals(_selectedCommentTemplate, value)) return;
                _selectedCommentTemplate = value;
                // Setting the selection to null leaves the current comments untouched.
                if (_selectedCommentTemplate != null)
                    Comments = _selectedCommentTemplate.Comments;
                OnPropertyChanged("SelectedTemplate");
            }
        }

    }
}
