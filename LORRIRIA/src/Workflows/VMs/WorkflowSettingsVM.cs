/*
 * Edits a workflow's retry and failure-email settings by copying the values of a WorkflowSettings
 * object at construction and then working on those copies. Changing the retry flag, the retry
 * count, the failure-email flag or the recipient list calls a save callback supplied by the
 * caller. The add and remove recipient commands need the ManageWorkflows permission, and removal
 * also needs a selected recipient.
 */
using ObdaLio.Helpers;
using ObdaLio.ViewModels;
using LORRIRIA.Controls;
using LORRIRIA.Email;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Security;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
namespace LORRIRIA.Workflows.VMs
{
	public class WorkflowSettingsVM : ViewModelViewServiceBase
	{
		private bool _overrideDefaultSettings;

		private bool _isActionRetryEnabled;

		private int _actionRetryCount;

		private bool _isFailureEmailEnabled;

		/// <summary>
		/// May be null, in which case SaveChanges does nothing.
		/// </summary>
		private Action _saveAction;

		private readonly ICommand _addEmailRecipientsCommand;
		private readonly ICommand _removeEmailRecipientsCommand;
		/// <summary>
		/// Read once at construction, whereas the commands' CanExecute checks the permission again
		/// on every query.
		/// </summary>
		private readonly bool _areSettingsEditable;
		private readonly ObservableCollection<Contact> _emailRecipients;
		private readonly SelectedItemCollectionVM2<Contact> _emailRecipientsVM;
		public WorkflowSettingsVM(ViewService viewService, WorkflowSettings settings, Action saveAction, bool overrideDefault) : base(viewService)
		{
			_saveAction = saveAction;
			_overrideDefaultSettings = overrideDefault;
			_isActionRetryEnabled = settings.IsActionRetryEnabled;
			_actionRetryCount = settings.ActionRetryCount;
			_isFailureEmailEnabled = settings.IsFailureEmailEnabled;
			// Copies the recipients into a new collection, so adding or removing here does not
			// change settings.EmailRecipients itself.
			_emailRecipients = new ObservableCollection<Contact>(settings.EmailRecipients);
			// Selection wrapper over the same collection exposed as EmailRecipients;
			// RemoveEmailRecipients reads its SelectedItems.
			_emailRecipientsVM = new SelectedItemCollectionVM2<Contact>(EmailRecipients);
			_areSettingsEditable = Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows);
			_addEmailRecipientsCommand = new RelayCommand((object _) =>
			{
				AddEmailRecipients();
			}, (object a) => Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows));
			_removeEmailRecipientsCommand = new RelayCommand((object _) =>
			{
				RemoveEmailRecipients();
			}, (object _) => Secure.CurrentUserHasPermission(UserPermissions.ManageWorkflows) && EmailRecipientsVM.SelectedItems.Any());
		}
		public bool AreSettingsEditable => _areSettingsEditable;
		public bool OverrideDefaultSettings
		{
			get
			{
				return _overrideDefaultSettings;
			}
			// Unlike the other setters, this one only raises change notification and never calls
			// the save callback.
			set
			{
				if (_overrideDefaultSettings != value)
				{
					_overrideDefaultSettings = value;
					OnPropertyChanged("OverrideDefaultSettings");
				}
			}
		}
		public bool IsActionRetryEnabled
		{
			get
			{
				return _isActionRetryEnabled;
			}
			set
			{
				if (_isActionRetryEnabled != value)
				{
					_isActionRetryEnabled = value;
					// The save runs before the notification, so the callback already sees the new
					// value through this view model's getters.
					SaveChanges();
					OnPropertyChanged("IsActionRetryEnabled");
				}
			}
		}
		public int ActionRetryCount
		{
			get
			{
				return _actionRetryCount;
			}
			set
			{
				if (_actionRetryCount != value)
				{
					_actionRetryCount = value;
					SaveChanges();
					OnPropertyChanged("ActionRetryCount");
				}
			}
		}
		public bool IsFailureEmailEnabled
		{
			get
			{
				return _isFailureEmailEnabled;
			}
			set
			{
				if (_isFailureEmailEnabled != value)
				{
					_isFailureEmailEnabled = value;
					SaveChanges();
					OnPropertyChanged("IsFailureEmailEnabled");
				}
			}
		}
		public ObservableCollection<Contact> EmailRecipients => _emailRecipients;
		public SelectedItemCollectionVM2<Contact> EmailRecipientsVM => _emailRecipientsVM;
		public ICommand AddEmailRecipientsCommand => _addEmailRecipientsCommand;
		public ICommand RemoveEmailRecipientsCommand => _removeEmailRecipientsCommand;
		private void AddEmailRecipients()
		{
			// Except leaves out contacts that are already recipients; with 5 contacts and 2
			// already listed, the dialog offers 3.
			ListSelectionDialog viewModel = new ListSelectionDialog(Preferences.Contacts.Except(EmailRecipients), LORRIRIA.Properties.Resources.AddContacts, multiSelect: false);
			new ViewService(viewModel);
			if (ViewService.ShowDialog(viewModel) == true)
			{
				foreach (Contact selectedItem in viewModel.SelectedItems)
				{
					EmailRecipients.Add(selectedItem);
				}
			}
			// Runs even when the dialog is cancelled or nothing is chosen.
			SaveChanges();
		}
		private void RemoveEmailRecipients()
		{
			// Takes a snapshot of the selection so that the removals below do not enumerate the
			// selection while it may be changing.
			Contact[] array = EmailRecipientsVM.SelectedItems.ToArray();
			foreach (Contact item in array)
			{
				EmailRecipients.Remove(item);
			}
			SaveChanges();
		}
		private void SaveChanges()
		{
			// Reads the field into a local once, then null-checks it before calling.
			Action saveAction = _saveAction;
			if (saveAction != null)
			{
				saveAction();
			}
		}
	}
}
