/*
 * Backs a workflow settings editor: the constructor copies retry and failure-email values from a
 * WorkflowSettings object into fields, and the UI binds to the properties and commands below.
 * Changing retry or email settings, or adding or removing recipients, calls the supplied save
 * action right away, so the caller decides how and where changes are stored. Editing rights come
 * from the ManageWorkflows permission.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ObdaLio.Helpers;
using ObdaLio.ViewModels;
using LORRIRIA.Controls;
using LORRIRIA.Email;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Properties;
using LORRIRIA.Security;

namespace LORRIRIA.Workflows.VMs
{
    public class WorkflowSettingsVM : ViewModelViewServiceBase
    {
        public WorkflowSettingsVM(ViewService viewService, WorkflowSettings settings, Action saveAction, bool overrideDefault) : base(viewService)
        {
            _saveAction = saveAction;
            _overrideDefaultSettings = overrideDefault;
            _isActionRetryEnabled = settings.IsActionRetryEnabled;
            _actionRetryCount = settings.ActionRetryCount;
            _isFailureEmailEnabled = settings.IsFailureEmailEnabled;
            // The recipients are copied into a new collection, so edits here change this copy and
            // not settings.EmailRecipients; the save action is how changes get back.
            _emailRecipients = new ObservableCollection<Contact>(settings.EmailRecipients);
            _emailRecipientsVM = new SelectedItemCollectionVM2<Contact>(EmailRecipients);

            // Read once, so AreSettingsEditable keeps this value for the view model's lifetime,
            // while the two commands below check the permission again each time they are
            // evaluated.
            _areWorkflowPrefsEditable = Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows);

            _addEmailRecipientsCommand = new RelayCommand(_ => AddEmailRecipients(), _ => Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows));
            // Remove is only available while at least one recipient is selected.
            _removeEmailRecipientsCommand = new RelayCommand(_ => RemoveEmailRecipients(), _ => Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows) && EmailRecipientsVM.SelectedItems.Any());
        }

        #region Properties

        public bool AreSettingsEditable => _areWorkflowPrefsEditable;

        public bool OverrideDefaultSettings
        {
            get { return _overrideDefaultSettings; }
            set
            {
                if (_overrideDefaultSettings == value)
                    return;

                _overrideDefaultSettings = value;
                OnPropertyChanged("OverrideDefaultSettings");
            }
        }

        public bool IsActionRetryEnabled
        {
            get { return _isActionRetryEnabled; }
            set
            {
                if (_isActionRetryEnabled == value)
                    return;

                _isActionRetryEnabled = value;
                // The save runs before the change notification, so the field already holds the new
                // value when the save action is called.
                SaveChanges();
                OnPropertyChanged("IsActionRetryEnabled");
            }
        }

        public int ActionRetryCount
        {
            get { return _actionRetryCount; }
            set
            {
                if (_actionRetryCount == value)
                    return;

                _actionRetryCount = value;
                SaveChanges();
                OnPropertyChanged(nameof(ActionRetryCount));
            }
        }

        public bool IsFailureEmailEnabled
        {
            get { return _isFailureEmailEnabled; }
            set
            {
                if (_isFailureEmailEnabled == value)
                    return;

                _isFailureEmailEnabled = value;
                SaveChanges();
                OnPropertyChanged("IsFailureEmailEnabled");
            }
        }
        
        public ObservableCollection<Contact> EmailRecipients => _emailRecipients;
        public SelectedItemCollectionVM2<Contact> EmailRecipientsVM => _emailRecipientsVM;
        public ICommand AddEmailRecipientsCommand => _addEmailRecipientsCommand;
        public ICommand RemoveEmailRecipientsCommand => _removeEmailRecipientsCommand;
        #endregion //Properties

        #region Private Helpers

        private void AddEmailRecipients()
        {
            // Only contacts not already in EmailRecipients are offered, which keeps the same
            // contact from being added twice.
            var listView = new ListSelectionDialog(Preferences.Contacts.Except(EmailRecipients), Resources.AddContacts, false);
            var viewService = new ViewService(listView);

            // ShowDialog returns a nullable bool, so only an explicit true adds the chosen
            // contacts; false or null adds nothing.
            if (ViewService.ShowDialog(listView) == true)
            {
                foreach (Contact contact in listView.SelectedItems)
                    EmailRecipients.Add(contact);
            }

            // This runs whether or not the dialog was confirmed.
            SaveChanges();
        }

        private void RemoveEmailRecipients()
        {
            // ToArray takes a snapshot first, so the loop doesn't enumerate SelectedItems while
            // the removals may change it.
            foreach (var contact in EmailRecipientsVM.SelectedItems.ToArray())
                EmailRecipients.Remove(contact);

            SaveChanges();
        }

        private void SaveChanges()
        {
            // A null save action is allowed and simply skips saving.
            _saveAction?.Invoke();
        }

        #endregion //Private Helpers

        #region Data

        private bool _overrideDefaultSettings;
        private bool _isActionRetryEnabled;
        private int _actionRetryCount;
        private bool _isFailureEmailEnabled;
        private Action _saveAction;

        private readonly ICommand _addEmailRecipientsCommand;
        private readonly ICommand _removeEmailRecipientsCommand;
        private readonly bool _areWorkflowPrefsEditable;

        private readonly ObservableCollection<Contact> _emailRecipients;
        private readonly SelectedItemCollectionVM2<Contact> _emailRecipientsVM;
        #endregion //Data
    }
}
