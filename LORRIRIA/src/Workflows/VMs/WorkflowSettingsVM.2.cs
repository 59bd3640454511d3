/*
 * Holds an editable copy of one set of workflow settings: retry flag, retry count, failure-email
 * flag and a list of email recipients. Changing any of these through its setters or recipient
 * commands runs the save callback passed to the constructor. The recipient commands are enabled
 * only while the current user holds the ManageWorkflows permission. OverrideDefaultSettings is the
 * one setting that is only stored and announced, never saved.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
    /// <summary>
    /// Describes the View Model for WorkflowSettings.
    /// </summary>
    public class WorkflowSettingsVM : ViewModelViewServiceBase
    {
        #region Fields

        private bool _overrideDefaultSettings;
        private bool _isActionRetryEnabled;
        private int _actionRetryCount;
        private bool _isFailureEmailEnabled;
        private Action _saveAction;
        private readonly ICommand _addEmailRecipientsCommand;
        private readonly ICommand _removeEmailRecipientsCommand;
        private readonly bool _areSettingsEditable;
        private readonly ObservableCollection<Contact> _emailRecipients;
        private readonly SelectedItemCollectionVM2<Contact> _emailRecipientsViewModel;

        #endregion

        #region Constructors

        /// <summary>
        /// Copies each value out of settings, so later edits change this view model and not
        /// settings itself. The recipients are copied into a new ObservableCollection, and the
        /// selection view model wraps that copy. saveAction may be null, in which case edits stay
        /// in memory.
        /// </summary>
        public WorkflowSettingsVM(ViewService viewService, WorkflowSettings settings, Action saveAction, bool overrideDefault = false): base(viewService)
        {
            _saveAction = saveAction;
            _overrideDefaultSettings = overrideDefault;

            _isActionRetryEnabled = settings.IsActionRetryEnabled;
            _actionRetryCount = settings.ActionRetryCount;
            _isFailureEmailEnabled = settings.IsFailureEmailEnabled;
            _emailRecipients = new ObservableCollection<Contact>(settings.EmailRecipients);
            _emailRecipientsViewModel = new SelectedItemCollectionVM2<Contact>(EmailRecipients);

            // Read once here; the commands below check the permission again each time the UI asks
            // whether they can run.
            _areSettingsEditable = Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows);

            _addEmailRecipientsCommand = new RelayCommand(_ => AddEmailRecipients(), a => Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows));
            // Removing also needs at least one recipient selected; with nothing selected the
            // command is disabled.
            _removeEmailRecipientsCommand = new RelayCommand(_ => RemoveEmailRecipients(), _ => Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows) && EmailRecipientsVM.SelectedItems.Any());
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// Gets whether the current user has permissions to edit settings.
        /// </summary>
        public bool AreSettingsEditable
        {
            get { return _areSettingsEditable; }
        }

        public bool OverrideDefaultSettings 
        {
            get { return _overrideDefaultSettings; }
            // Unlike the other setters, this one does not call SaveChanges.
            set
            {
                if (_overrideDefaultSettings == value) return;
                _overrideDefaultSettings = value;
                OnPropertyChanged("OverrideDefaultSettings");
            }
        }

        public bool IsActionRetryEnabled 
        {
            get { return _isActionRetryEnabled; }
            set 
            {
                // The equality check keeps an assignment of the same value from triggering a save
                // or a change notice.
                if (_isActionRetryEnabled == value) return;
                _isActionRetryEnabled = value;
                // The save runs before the change notice, so listeners are told only after the
                // callback has run.
                SaveChanges();
                OnPropertyChanged("IsActionRetryEnabled");
            }
        }

        public int ActionRetryCount
        {
            get { return _actionRetryCount; }
            set 
            {
                if (_actionRetryCount == value) return;
                _actionRetryCount = value;
                SaveChanges();
                OnPropertyChanged("ActionRetryCount");
            }
        }

        public bool IsFailureEmailEnabled
        {
            get { return _isFailureEmailEnabled; }
            set
            {
                if (_isFailureEmailEnabled == value) return;
                _isFailureEmailEnabled = value;
                SaveChanges();
                OnPropertyChanged("IsFailureEmailEnabled");
            }
        }

        /// <summary>
        /// Gets the email recipients collection.
        /// </summary>
        public ObservableCollection<Contact> EmailRecipients
        {
            get { return _emailRecipients; }
        }

        public SelectedItemCollectionVM2<Contact> EmailRecipientsVM
        {
            get { return _emailRecipientsViewModel; }
        }

        public ICommand AddEmailRecipientsCommand
        {
            get { return _addEmailRecipientsCommand; }
        }

        public ICommand RemoveEmailRecipientsCommand
        {
            get { return _removeEmailRecipientsCommand; }
        }

        #endregion

        #region Command Execution

        private void AddEmailRecipients()
        {
            // Offers only contacts not already in EmailRecipients, so adding cannot create
            // duplicates from the dialog. The false argument is passed through unchanged.
            var dialog = new ListSelectionDialog(Preferences.Contacts.Except(EmailRecipients), Resources.AddContacts, false);
            new ViewService(dialog);

            // The result is compared with true because ShowDialog returns a nullable bool; false
            // or null means nothing is added.
            if (ViewService.ShowDialog(dialog) == true)
            {
                foreach (Contact c in dialog.SelectedItems)
                {
                    EmailRecipients.Add(c);
                }
            }

            // This runs whether or not the dialog was confirmed.
            SaveChanges();
        }

        private void RemoveEmailRecipients()
        {
            // ToArray takes a snapshot of the selection first, so removing items, which may change
            // the selection, does not disturb the loop.
            foreach (Contact c in EmailRecipientsVM.SelectedItems.ToArray())
            {
                EmailRecipients.Remove(c);
            }

            SaveChanges();
        }


        #endregion

        #region Private Helper Methods

        private void SaveChanges()
        {
            // When no save callback was supplied, changes are kept only in this view model.
            if (_saveAction == null) return;
            _saveAction();
        }

        #endregion
    }
}
