/*
 * Holds an editable copy of the email test settings for a preferences view. LoadSettings copies
 * Preferences.EmailTestSettings into the bindable properties and the Recipients collection, the UI
 * edits them through those properties and the add/remove commands, and SaveChanges writes them
 * back. The interval is kept as an amount plus a unit and converted to and from a TimeSpan at load
 * and save. SaveChanges also starts or stops EmailSettingsTestTimer, but only when the auto-test
 * flag differs from the stored one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Data.SQLite;
using System.Windows.Controls;

using LORRIRIA.Properties;
using LORRIRIA.Helper_Classes;
using LORRIRIA.Controls;
using LORRIRIA.Email;
using MTCommon;
using ObdaLio;
using ObdaLio.Helpers;
using ObdaLio.ViewModels;

namespace LORRIRIA.PreferenceUI
{
    /// <summary>
    /// Provides a way to allow the UI to view/edit the system settings, and then save changes.
    /// </summary>
    public class EmailTestNotificationSettingsVM : ViewModelViewServiceBase
    {
        public EmailTestNotificationSettingsVM(ViewService viewService)
            : base(viewService)
        {
            _recipients = new ObservableCollection<Contact>();
            // EmailRecipientsVM is given this same Recipients collection, so _recipients has to be
            // created before it.
            _emailRecipientsVM = new SelectedItemCollectionVM2<Contact>(Recipients);

            _addRecipientsCommand = new RelayCommand(_ => AddRecipients());
            // Remove can only execute while at least one recipient is selected.
            _removeRecipientsCommand = new RelayCommand(_ => RemoveRecipients(), _ => EmailRecipientsVM.SelectedItems.Any());
        }

        #region Variables
        private bool _isAutoTestEnabled;
        private int _testIntervalAmount;
        private EmailTestIntervalType _testIntervalType;
        private readonly ObservableCollection<Contact> _recipients;
        private readonly SelectedItemCollectionVM2<Contact> _emailRecipientsVM;
        private readonly ICommand _addRecipientsCommand;
        private readonly ICommand _removeRecipientsCommand;
        #endregion

        #region Properties
        public bool IsAutoTestEnabled
        {
            get { return _isAutoTestEnabled; }
            set
            {
                if(_isAutoTestEnabled == value) { return; }
                _isAutoTestEnabled = value;
                OnPropertyChanged("IsAutoTestEnabled");
            }
        }

        public int TestIntervalAmount
        {
            get { return _testIntervalAmount; }
            set
            {
                if(_testIntervalAmount == value) { return; }
                _testIntervalAmount = value;
                OnPropertyChanged("TestIntervalAmount");
            }
        }

        public EmailTestIntervalType TestIntervalType
        {
            get { return _testIntervalType; }
            set
            {
                if(_testIntervalType == value) { return; }
                _testIntervalType = value;
                OnPropertyChanged("TestIntervalType");
            }
        }

        public ObservableCollection<Contact> Recipients
        {
            get { return _recipients; }
        }

        public SelectedItemCollectionVM2<Contact> EmailRecipientsVM
        {
            get { return _emailRecipientsVM; }
        }

        public ICommand AddRecipientsCommand
        {
            get { return _addRecipientsCommand; }
        }

        public ICommand RemoveRecipientsCommand
        {
            get { return _removeRecipientsCommand; }
        }
        #endregion

        #region Private Methods
        private void AddRecipients()
        {
            // The dialog offers the contacts in Preferences.Contacts minus those already in
            // Recipients, using Contact's equality, so a listed contact cannot be added again
            // through it.
            var ld = new ListSelectionDialog(Preferences.Contacts.Except(Recipients), Resources.AddContacts, false);
            var vs = new ViewService(ld);

            // Only a true result adds anything; a false or null result leaves Recipients
            // unchanged.
            if(ViewService.ShowDialog(ld) == true)
            {
                foreach(Contact cc in ld.SelectedItems)
                {
                    Recipients.Add(cc);
                }
            }
        }

        private void RemoveRecipients()
        {
            // Copying the selection into an array first means the loop walks a fixed snapshot
            // while items are removed from Recipients.
            var selectedItems = EmailRecipientsVM.SelectedItems.ToArray();
            foreach(var sm in selectedItems)
            {
                Recipients.Remove(sm);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Saves the changes made to the email settings.
        /// </summary>
        public void SaveChanges()
        {
            var es = Preferences.EmailTestSettings;
            // This comparison has to happen before es.IsAutoTestEnabled is overwritten on the next
            // line. In the reverse order it would always be false, and the timer would never be
            // toggled.
            var toggleElapsedTimer = es.IsAutoTestEnabled != IsAutoTestEnabled;
            es.IsAutoTestEnabled = IsAutoTestEnabled;
            es.TestIntervalType = TestIntervalType;
            // Amount and unit become a TimeSpan; for example, 3 with Hours gives 3 hours. A unit
            // outside these three cases leaves es.TestInterval as it was.
            switch (TestIntervalType)
            {
                case EmailTestIntervalType.Minutes:
                    es.TestInterval = TimeSpan.FromMinutes(TestIntervalAmount);
                    break;
                case EmailTestIntervalType.Hours:
                    es.TestInterval = TimeSpan.FromHours(TestIntervalAmount);
                    break;
                case EmailTestIntervalType.Days:
                    es.TestInterval = TimeSpan.FromDays(TestIntervalAmount);
                    break;
            }
            es.Recipients = Recipients.ToArray();
            // Assigning es back stores the edited settings through the
            // Preferences.EmailTestSettings setter.
            Preferences.EmailTestSettings = es;

            // Only a change of the enabled flag starts or stops the timer. Saving a new interval
            // or new recipients while the flag stays the same does not touch it.
            if(toggleElapsedTimer)
            {
                if(IsAutoTestEnabled)
                {
                    EmailSettingsTestTimer.Start();
                }
                else
                {
                    EmailSettingsTestTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Loads the email settings from the application preferences
        /// </summary>
        public void LoadSettings()
        {
            var es = Preferences.EmailTestSettings;
            IsAutoTestEnabled = es.IsAutoTestEnabled;
            TestIntervalType = es.TestIntervalType;
            // TestIntervalType is set first because it picks the unit here. The cast truncates, so
            // 90 minutes stored under Hours loads as 1.
            switch (TestIntervalType)
            {
                case EmailTestIntervalType.Minutes:
                    TestIntervalAmount = (int)es.TestInterval.TotalMinutes;
                    break;
                case EmailTestIntervalType.Hours:
                    TestIntervalAmount = (int)es.TestInterval.TotalHours;
                    break;
                case EmailTestIntervalType.Days:
                    TestIntervalAmount = (int)es.TestInterval.TotalDays;
                    break;
            }
            // Stored recipients are appended to whatever Recipients already holds.
            foreach(var r in es.Recipients)
            {
                Recipients.Add(r);
            }
        }
        #endregion
    }
}
