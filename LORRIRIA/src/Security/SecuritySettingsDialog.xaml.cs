/*
 * Edits the users and groups held by the static Secure store and shows a filtered, printable view
 * of its audit trail. The constructor loads Users, Groups and AuditTrail from Secure, and every
 * handler that changes something through Secure reloads these properties afterwards so the bound
 * lists show the new state. User and group forms each have an edit mode and a flag that tells
 * creating apart from updating; the Update buttons read both to choose between Secure.Create* and
 * the Save* methods. OK first offers to save an existing user or group still being edited, then
 * calls Secure.SaveSettings and closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using MTCommon.Extensions;
using ObdaLio;
using LORRIRIA.Security.Audit;
using LORRIRIA.Properties;
using LORRIRIA.Printing;
using System.Printing;
using ActiproSoftware.Windows.Controls.Editors;
using ActiproSoftware.Windows.Controls.Editors.Primitives;
using WPFLocalizeExtension.Engine;

namespace LORRIRIA.Security
{
	/// <summary>
	/// Dialog to handle changes to security settings including users, groups, account lockouts, etc.
	/// </summary>
	public partial class SecuritySettingsDialog : IconlessWindow
	{
		/// <summary>
		/// Set by New User and cleared after Update or Cancel; it makes Update create through
		/// Secure.CreateUser instead of calling SaveUser, and keeps OK from asking to save.
		/// </summary>
		private bool isNewUser;
		private bool isNewGroup;
		/// <summary>
		/// SaveGroup returns nothing, so it reports an ArgumentException from Secure.UpdateGroup
		/// here; it is reset at the start of every SaveGroup call and read by OK straight after.
		/// </summary>
		private bool groupSaveFailed;

		/// <summary>
		/// Dependency property attached to the <see cref="Users"/> property.
		/// </summary>
		public static readonly DependencyProperty UsersProperty = DependencyProperty.Register("Users", typeof(List<User>), typeof(System.Windows.Window));

		/// <summary>
		/// Dependency property attached to the <see cref="Groups"/> property.
		/// </summary>
		public static readonly DependencyProperty GroupsProperty = DependencyProperty.Register("Groups", typeof(List<Group>), typeof(Window));

		/// <summary>
		/// Dependency property attached to the <see cref="AuditTrail"/> property.
		/// </summary>
		public static readonly DependencyProperty AuditTrailProperty = DependencyProperty.Register("AuditTrail", typeof(List<AuditTrailEntry>), typeof(Window));

		/// <summary>
		/// Dependency property attached to the <see cref="CurrentUser"/> property.
		/// </summary>
		public static readonly DependencyProperty CurrentUserProperty = DependencyProperty.Register("CurrentUser", typeof(User), typeof(Window));

		/// <summary>
		/// Dependency property attached to the <see cref="CurrentGroup"/> property.
		/// </summary>
		public static readonly DependencyProperty CurrentGroupProperty = DependencyProperty.Register("CurrentGroup", typeof(Group), typeof(Window));

		/// <summary>
		/// Dependency property attached to the <see cref="IsGroupInEditMode"/> property.
		/// </summary>
		public static readonly DependencyProperty IsGroupInEditModeProperty = DependencyProperty.Register("IsGroupInEditMode", typeof(bool), typeof(Window), new UIPropertyMetadata(false));

		/// <summary>
		/// Gets the collection of users to edit.
		/// </summary>
		public IEnumerable<User> Users
		{
			// SetValue checks values against the registered type List<User>, so whatever is
			// assigned here must actually be a List<User> or null.
			get { return (IEnumerable<User>)GetValue(UsersProperty); }
			private set { SetValue(UsersProperty, value); }
		}

		/// <summary>
		/// Gets the collection of groups to edit.
		/// </summary>
		public IEnumerable<Group> Groups
		{
			get { return (IEnumerable<Group>)GetValue(GroupsProperty); }
			private set { SetValue(GroupsProperty, value); }
		}

		/// <summary>
		/// Gets the collection of audit trail entries.
		/// </summary>
		public List<AuditTrailEntry> AuditTrail
		{
			get { return (List<AuditTrailEntry>)GetValue(AuditTrailProperty); }
			private set { SetValue(AuditTrailProperty, value); }
		}

		/// <summary>
		/// Gets the users in the audit trail.
		/// </summary>
		/// <value>The users.</value>
		public IEnumerable<string> AuditUsers { get { return Secure.AuditUsers; } }

		/// <summary>
		/// Gets a value that indicates whether the user controls are currently in
		/// edit mode.
		/// </summary>
		public bool IsUserInEditMode
		{
            // Edit mode is not stored separately: it is the IsEnabled state of pnlUserInfo, so
            // enabling that panel and entering user edit mode are the same thing.
            get { return (bool)this.pnlUserInfo.GetValue(UIElement.IsEnabledProperty); }
			private set { this.pnlUserInfo.SetValue(UIElement.IsEnabledProperty, value); }
		}

		/// <summary>
		/// Gets a value that indicates whether the group controls are currently in
		/// edit mode.
		/// </summary>
		public bool IsGroupInEditMode
		{
			get { return (bool)GetValue(IsGroupInEditModeProperty); }
			private set { SetValue(IsGroupInEditModeProperty, value); }
		}

		/// <summary>
		/// Gets or sets the user that is currently being edited.
		/// </summary>
		public User CurrentUser
		{
			get { return (User)GetValue(CurrentUserProperty); }
			set { SetValue(CurrentUserProperty, value); }
		}

		/// <summary>
		/// Gets or sets the group that is currently being edited.
		/// </summary>
		public Group CurrentGroup
		{
			get { return (Group)GetValue(CurrentGroupProperty); }
			set
			{
				// Assigning the same object again raises no change, which is why callers set null
				// first when they need the form and the permission list to reload.
				SetValue(CurrentGroupProperty, value);
				// The permission list shows the group's flags; SaveGroup reads them back from it.
				this.lstPermissions.EnumValue = value != null ? (object)(UserPermissions)value.PermissionFlags : null;
			}
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="SecuritySettingsDialog"/> class.
		/// </summary>
		public SecuritySettingsDialog()
		{
			// Must run before anything else, because the setters of CurrentGroup and
			// IsUserInEditMode and the lines below use named controls.
			this.InitializeComponent();
			this.Users = Secure.Users;
			this.Groups = Secure.Groups;
			this.AuditTrail = Secure.AuditTrail;

			this.dteStart.Format = this.dteEnd.Format = Helpers.GetDateTimeFormat();
			// Needs AuditTrail already assigned, since it reads the first and last entries.
			this.ResetAuditDateRange();
		}

		/// <summary>
		/// Raises the window's <see cref="ContentRendered"/> event.
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnContentRendered(EventArgs e)
		{
			base.OnContentRendered(e);
			// Clears any row the grid selects on first display, so no audit entry starts out
			// highlighted.
			this.auditGrid.SelectedItem = null;
		}

		private void auditTimeRange_ValueChanged(object sender, EventArgs e)
		{
			// Either date picker changing re-runs the filter over the whole trail.
			this.RefreshTrail();
		}

		private void btnResetAuditDates_Click(object sender, RoutedEventArgs e)
		{
			this.ResetAuditDateRange();
		}

		private void ResetAuditDateRange()
		{
			DateTime min;
			DateTime max;

			// With an empty trail the pickers keep their values and bounds as they are.
			if (this.AuditTrail.Count > 0)
			{
				// Assumes the trail runs oldest to newest. Chained assignments evaluate from the
				// right, so Minimum is set on both pickers before the start value; likewise
				// Maximum before the end value.
				this.dteStart.Value = min = this.dteStart.Minimum = (this.dteEnd.Minimum = AuditTrail.First().Timestamp.FromUTCBinary());
				this.dteEnd.Value = max = this.dteStart.Maximum = (this.dteEnd.Maximum = AuditTrail.Last().Timestamp.FromUTCBinary());
			}
		}

		private void RefreshTrail()
		{
			// The filter lives on the AuditTrailViewSource resource; Refresh makes it call
			// CollectionViewSource_Filter again for every entry, and nothing happens if the
			// resource or its view is absent.
			CollectionViewSource view = this.Resources["AuditTrailViewSource"] as CollectionViewSource;

			if (view != null)
			{
				if (view.View != null)
				{
					view.View.Refresh();
				}
			}
		}

		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			// Only an existing user under edit is offered for saving. Yes saves and keeps the
			// dialog open if SaveUser fails, No continues without saving, and Cancel returns
			// leaving the dialog open.
			if (this.IsUserInEditMode && !this.isNewUser)
			{
				MessageBoxResult result = MessageBox.Show(string.Format(SecurityRes.ConfirmSaveChangesUserMessageFormat,
					this.CurrentUser.Username), SecurityRes.ConfirmSaveChangesUserTitle, MessageBoxButton.YesNoCancel);

				if (result != MessageBoxResult.Cancel)
					switch (result)
					{
						case MessageBoxResult.Yes:
							if (!this.SaveUser())
								return;
							break;
						case MessageBoxResult.No:
							break;
					}
				else
				{
					return;
				}
			}

			// Same choice for a group, but failure has to be read from groupSaveFailed because
			// SaveGroup returns nothing.
			if (this.IsGroupInEditMode && !this.isNewGroup)
			{
				MessageBoxResult result = MessageBox.Show(string.Format(SecurityRes.ConfirmSaveChangesGroupMessageFormat,
					this.CurrentGroup.Name), SecurityRes.ConfirmSaveChangesGroupTitle, MessageBoxButton.YesNoCancel);

				if (result != MessageBoxResult.Cancel)
					switch (result)
					{
						case MessageBoxResult.Yes:
							this.SaveGroup();
							if (this.groupSaveFailed)
								return;
							break;
						case MessageBoxResult.No:
							break;
					}
				else
				{
					return;
				}
			}

			// Persists everything, then setting DialogResult closes a window shown with
			// ShowDialog.
			Secure.SaveSettings();
			this.DialogResult = true;
		}

		private void CollectionViewSource_Filter(object sender, FilterEventArgs e)
		{
			bool accept;

			// Items in comboUsers are compared as strings with both the all-users entry and each
			// entry's Username.
			var selectedUser = this.comboUsers.SelectedItem.ToString();

			accept = false;

			// An empty picker gives DateTime.MinValue, so an empty end rejects every entry and an
			// empty start rejects none; bounds and entry times go through the same truncation so
			// they are compared alike.
			DateTime startTime = dteStart.Value.GetValueOrDefault().TruncateMilliseconds();
			DateTime endTime = dteEnd.Value.GetValueOrDefault().TruncateMilliseconds();

			AuditTrailEntry entry = e.Item as AuditTrailEntry;
			// Anything in the source that is not an AuditTrailEntry is rejected.
			if (entry == null)
			{
				e.Accepted = accept;
				return;
			}

			DateTime entryTime = entry.Timestamp.FromUTCBinary().TruncateMilliseconds();

			// The all-users choice is recognised by its localized text, so the combo must contain
			// exactly SecurityRes.AllUsers for that choice.
			if (selectedUser.Equals(SecurityRes.AllUsers))
			{
				accept = true;
			}
			else
			{
				accept = (e.Item as AuditTrailEntry).Username == selectedUser;
			}

			// Both ends are inclusive: with user "Bob" selected, a Bob entry stamped exactly at
			// the end time is kept, while an "Ann" entry is rejected whatever its time.
			accept &= entryTime >= startTime && entryTime <= endTime;
			e.Accepted = accept;
		}

		private void comboUsers_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.RefreshTrail();
		}

		// Users

		private void btnNewUser_Click(object sender, RoutedEventArgs e)
		{
			this.isNewUser = true;

			this.IsUserInEditMode = true;
			// The username box opens for a new user; for an existing one btnEditUser decides.
			this.txtUsername.IsEnabled = true;
			// Editing the "Admin" account leaves the group box disabled; a new user picks its group.
			this.comboGroup.IsEnabled = true;
			// A blank User gives the form empty fields to fill in.
			this.CurrentUser = new User();
			// Preselects the first group so the group check in Update passes whenever any group
			// exists.
			this.comboGroup.SelectedIndex = 0;
		}

		private void btnEditUser_Click(object sender, RoutedEventArgs e)
		{
			bool isAdmin;

			if (this.CurrentUser == null)
				return;

			this.IsUserInEditMode = true;
			// The account named "Admin" keeps its username and group locked; every other account
			// can change both. isNewUser stays false, so Update will save rather than create.
			this.txtUsername.IsEnabled = isAdmin = !this.CurrentUser.Username.Equals("Admin");
			this.comboGroup.IsEnabled = isAdmin;
		}

		private void btnUpdateUser_Click(object sender, RoutedEventArgs e)
		{
			// Applies to creating and updating alike.
			if (this.comboGroup.SelectedItem == null)
			{
				MessageBox.Show(SecurityRes.AGroupMustBeSelected, SecurityRes.NoGroupSelected);
				return;
			}

			if (this.isNewUser)
			{
				var oldCursor = this.Cursor;
				// Blank or whitespace-only usernames are refused before Secure is called; the
				// other fields are passed on unchecked.
				if (string.IsNullOrWhiteSpace(this.txtUsername.Text))
				{
					MessageBox.Show(SecurityRes.UsernameCannotBeEmpty, SecurityRes.InvalidUsername);
					return;
				}

				try
				{
					// The wait cursor is put back in the finally block on success and on failure.
					this.Cursor = Cursors.Wait;
					Secure.CreateUser(this.txtUsername.Text, (this.comboGroup.SelectedItem as Group).GroupID, this.txtFirst.Text, this.txtLast.Text, this.txtEmail.Text);
					this.Users = Secure.Users;
					this.AuditTrail = Secure.AuditTrail;
					// Selects the last list entry, which is the new user only if Secure.Users
					// lists it last.
					this.lstUsers.SelectedIndex = this.lstUsers.Items.Count - 1;
				}
				catch (ArgumentException exc)
				{
					MessageBox.Show(string.Format(SecurityRes.UnableToCreateUser0, exc.Message));

					//Determine which user to change focus to
					User userInFocus = (User)this.lstUsers.SelectedItem;

					if (userInFocus != null)
					{
						this.CurrentUser = null;
						this.CurrentUser = userInFocus;
					}
				}
				finally
				{
					this.Cursor = oldCursor;
				}

				// Runs whether creation worked or not, and the code below then leaves edit mode in
				// both cases.
				this.txtUsername.IsEnabled = false;
			}
			else
			{
				// Updates act on the list selection, not on CurrentUser; validation failures
				// return while still in edit mode.
				User user = this.lstUsers.SelectedItem as User;
				if (user == null)
					return;

				if (!this.SaveUser())
					return;

				//Update the CurrentUser with the given user
				this.lstUsers.SelectedItem = user;
				this.CurrentUser = user;

				// force the selected group to be refeshed after the update
				Group grp = this.lstGroups.SelectedItem as Group;

				this.lstGroups.SelectedItem = null;
				this.lstGroups.SelectedItem = grp;


			}

			IsUserInEditMode = false;
			isNewUser = false;
		}

		bool SaveUser()
		{
			// Reads from the list selection and the form controls; returns false after showing a
			// message, or silently when nothing is selected.
			User user = this.lstUsers.SelectedItem as User;

			if (user == null)
				return false;

			// Usernames cannot change when updating; the box must still hold the selected user's
			// name.
			if (this.txtUsername.Text != user.Username)
			{
				MessageBox.Show(SecurityRes.UsernameCannotBeChanged, SecurityRes.CannotChangeUsername);
				return false;
			}

			// Email must differ from every other user's, compared with exact string equality, so
			// an empty box clashes with any other user whose email is also empty.
			var usersWithSameEmail = from u in Secure.Users
									 where u.Email.Equals(this.txtEmail.Text)
										&& !u.Username.Equals(user.Username)
									 select u;

			if (usersWithSameEmail.Any())
			{
				MessageBox.Show(SecurityRes.EmailAssignedToAnotherUser, SecurityRes.EmailInUse);
				return false;
			}

			Group group = comboGroup.SelectedItem as Group;
			if (group == null)
				return false;

			try
			{
				List<string> fieldsUpdated = new List<string>();

				// Each changed field adds its display name to the list, while every field is
				// written whatever happened.
				if (user.Group != group)
				{
					fieldsUpdated.Add(LORRIRIA.Properties.Resources.GroupLowercase);

				}
				user.Group = group;


				if (!user.FirstName.Equals(this.txtFirst.Text))
				{
					fieldsUpdated.Add(LORRIRIA.Properties.Resources.FirstNameLowercase);
				}
				user.FirstName = this.txtFirst.Text;

				if (!user.LastName.Equals(this.txtLast.Text))
				{
					fieldsUpdated.Add(LORRIRIA.Properties.Resources.LastNameLowercase);
				}
				user.LastName = this.txtLast.Text;

				if (!user.Email.Equals(this.txtEmail.Text))
				{
					fieldsUpdated.Add(LORRIRIA.Properties.Resources.EmailLowercase);
				}
				user.Email = this.txtEmail.Text;

				if (fieldsUpdated.Count > 0)
				{
					// Joins the names with the culture's list separator and a space: "group" and
					// "email" give "group, email" where the separator is a comma; an empty left
					// side gets no separator.
					string changedItems = fieldsUpdated.Aggregate((a, b) => a + (!string.IsNullOrWhiteSpace(a) ? LocalizeDictionary.CurrentCulture.TextInfo.ListSeparator + " " : string.Empty) + b);

					// Secure is updated and an audit line written only when some field changed;
					// with no change the method still reloads and returns true.
					Secure.UpdateUser(user);
					Secure.WriteToAuditTrail(string.Format(AuditTrailRes.UpdatedUserFormat, user.Username, changedItems));
				}

				this.Users = Secure.Users;
				this.AuditTrail = Secure.AuditTrail;

				return true;
			}
			catch (ArgumentException exc)
			{
				MessageBox.Show(string.Format(SecurityRes.UnableToUpdateUserFormat, exc.Message));
				return false;
			}
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			// Leaves edit mode; rebinding CurrentUser to the list selection drops a blank new user
			// or reloads the selected one.
			this.IsUserInEditMode = false;
			this.isNewUser = false;

			User userInFocus = (User)this.lstUsers.SelectedItem;


			//Revert CurrentUser back to its original state
			this.CurrentUser = null;
			this.CurrentUser = userInFocus;

		}

		private void ToggleUserActive_Click(object sender, RoutedEventArgs e)
		{
			User user = this.lstUsers.SelectedItem as User;

			if (user == null)
				return;

			// The button toggles: an active user is deactivated after confirmation, an inactive
			// one reactivated without asking.
			if (user.IsActive)
				this.Deactivate(user);
			else
				this.Activate(user);
		}

		private void Deactivate(User user)
		{
			if (MessageBox.Show(SecurityRes.ConfirmDeactivateUserMessage, SecurityRes.ConfirmDeactivateUserTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				try
				{
					Secure.DeactivateUser(user);

					// Reselecting the same instance keeps the selection only if the reloaded list
					// holds that object.
					this.Users = Secure.Users;
					this.AuditTrail = Secure.AuditTrail;
					this.lstUsers.SelectedItem = user;
					MessageBox.Show(SecurityRes.UserDeactivated, SecurityRes.Deactivated);
				}
				catch (ArgumentException exc)
				{
					MessageBox.Show(string.Format(SecurityRes.UnableToDeactivateUserFormat, exc.Message));
				}
			}
		}

		private void Activate(User user)
		{
			try
			{
				Secure.ActivateUser(user);

				this.Users = Secure.Users;
				this.AuditTrail = Secure.AuditTrail;
				this.lstUsers.SelectedItem = user;
				
				MessageBox.Show(SecurityRes.UserActivated, SecurityRes.Activated);
			}
			catch (ArgumentException exc)
			{
				MessageBox.Show(string.Format(SecurityRes.UnableToActivateUserFormat, exc.Message));
			}
		}

		private void btnResetPassword_Click(object sender, RoutedEventArgs e)
		{
			// The question is asked before the selection is checked, so with nothing selected Yes
			// does nothing.
			if (MessageBox.Show(SecurityRes.ConfirmResetPasswordMessage, SecurityRes.ConfirmResetPasswordTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				User user = this.lstUsers.SelectedItem as User;

				if (user == null)
					return;

				if (string.IsNullOrWhiteSpace(user.Username))
				{
					MessageBox.Show(SecurityRes.UsernameCannotBeEmpty, SecurityRes.InvalidUsername);
					return;
				}

				try
				{
					Secure.ResetPassword(user.Username);
				}
				catch (ArgumentException exc)
				{
					// The exception text from Secure is shown as is.
					MessageBox.Show(exc.Message);
				}
			}
		}

		private void btnResetLockout_Click(object sender, RoutedEventArgs e)
		{
			User user = this.lstUsers.SelectedItem as User;

			if (user == null)
				return;

			Secure.UnlockUser(user.Username);
			MessageBox.Show(SecurityRes.LockoutReset);
			// The button becomes enabled again only through lstUsers_SelectionChanged, when the
			// selected user still has lockout time left.
			this.btnResetLockout.IsEnabled = false;
		}

		private void lstUsers_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// While a user is being edited the list keeps its selection, so the edit stays on that user.
			e.Handled = this.IsUserInEditMode;
		}

		private void lstUsers_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this.lstUsers.SelectedItem == null)
			{
				// With no selection only Edit and Delete are turned off; CurrentUser and the
				// lockout button keep their last state.
				this.btnEditUser.IsEnabled = this.btnDeleteUser.IsEnabled = false;
			}
			else
			{
				// Lockout can be reset only while time remains on it.
				this.btnResetLockout.IsEnabled = Secure.GetLockoutTimeRemainingForUser((this.lstUsers.SelectedItem as User).Username) > TimeSpan.Zero;
				this.CurrentUser = this.lstUsers.SelectedItem as User;
				// The Admin account is editable only when Admin is signed in; any other account is
				// editable by everyone.
				this.btnEditUser.IsEnabled = this.CurrentUser.Username.Equals("Admin") ? Secure.CurrentUser.Username.Equals("Admin") : true;
				// Nobody can delete the signed-in account or the Admin account.
				this.btnDeleteUser.IsEnabled = this.CurrentUser != Secure.CurrentUser && !this.CurrentUser.Username.Equals("Admin");
			}
		}

		private void btnEmailSettings_Click(object sender, RoutedEventArgs e)
		{
			var dialog = new SettingsDialog();
			dialog.Owner = this;
			// Opens the shared settings dialog on its email tab, modal and owned by this window.
			dialog.EmailSettingsTab.IsSelected = true;

			dialog.ShowDialog();
		}

		// Groups

		private void btnNewGroup_Click(object sender, RoutedEventArgs e)
		{
			this.isNewGroup = true;
			this.IsGroupInEditMode = true;
			// A blank Group also resets the permission list, through the CurrentGroup setter, to
			// its flags.
			this.CurrentGroup = new Group();
		}

		private void btnEditGroup_Click(object sender, RoutedEventArgs e)
		{
			if (this.CurrentGroup == null)
				return;

			this.IsGroupInEditMode = true;
		}

		private void btnUpdateGroup_Click(object sender, RoutedEventArgs e)
		{
			if (isNewGroup)
			{
				var oldCursor = this.Cursor;
				// The new group is built from the form fields, not from CurrentGroup.
				var newGroup = new Group();
				newGroup.Name = this.txtGroupName.Text;
				// The permission list holds a UserPermissions value; its integer form is what a
				// group stores.
				newGroup.PermissionFlags = (int)(UserPermissions)this.lstPermissions.EnumValue;
				

				try
				{
					this.Cursor = Cursors.Wait;
					Secure.CreateGroup(newGroup);
					this.Groups = Secure.Groups;
					this.AuditTrail = Secure.AuditTrail;
					// Selects the last entry, which is the new group only if Secure.Groups lists
					// it last.
					this.lstGroups.SelectedIndex = this.lstGroups.Items.Count - 1;
				}
				catch (ArgumentException exc)
				{
					MessageBox.Show(string.Format(SecurityRes.UnableToCreateGroupFormat, exc.Message));

					// On failure the form goes back to the group still selected in the list.
					Group userInFocus = (Group)this.lstGroups.SelectedItem;

					if (userInFocus != null)
					{
						this.CurrentGroup = null;
						this.CurrentGroup = userInFocus;
					}
				}
				finally
				{
					this.Cursor = oldCursor;
				}
			}
			else
			{
				Group group = this.lstGroups.SelectedItem as Group;

				if (group == null)
					return;

				this.SaveGroup();

				//Update the CurrentGroup with the given group
				this.lstGroups.SelectedItem = group;
				this.CurrentGroup = group;
			}

			IsGroupInEditMode = false;
			isNewGroup = false;
		}

		private void SaveGroup()
		{
			// The flag is cleared before anything else so an earlier failure does not linger.
			this.groupSaveFailed = false;
			var group = this.lstGroups.SelectedItem as Group;

			if (group == null)
				return;

			// The form values are written into the selected Group object itself before
			// Secure.UpdateGroup is called.
			group.Name = this.txtGroupName.Text;
			group.PermissionFlags = (int)(UserPermissions)this.lstPermissions.EnumValue;

			try
			{
				Secure.UpdateGroup(group);
				this.Groups = Secure.Groups;
				this.AuditTrail = Secure.AuditTrail;
			}
			catch (ArgumentException e)
			{
				MessageBox.Show(string.Format(SecurityRes.UnableToUpdateGroupformat, e.Message));
				this.groupSaveFailed = true;
			}
		}

		private void btnCancelUpdateGroup_Click(object sender, RoutedEventArgs e)
		{
			this.IsGroupInEditMode = false;
			this.isNewGroup = false;

			Group userInFocus = (Group)this.lstGroups.SelectedItem;


			// Secure.CancelChanges gets the selected group before the form is rebound, so the form
			// shows the group as CancelChanges leaves it.
			Secure.CancelChanges(userInFocus);

			//Revert CurrentGroup back to its original state
			this.CurrentGroup = null;
			this.CurrentGroup = userInFocus;
		}

		private void btnDeleteGroup_Click(object sender, RoutedEventArgs e)
		{
			if (MessageBox.Show(SecurityRes.ConfirmDeleteGroupMessage, SecurityRes.ConfirmDeleteGroupTitle, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
				return;

			// The index is taken before deleting so the neighbour above can be selected
			// afterwards: deleting index 3 selects 2, deleting index 0 selects the item that moved
			// into 0.
			int index = this.lstGroups.SelectedIndex;
			var group = this.lstGroups.SelectedItem as Group;

			if (group == null)
				return;

			try
			{
				Secure.DeleteGroup(group);
				this.Groups = Secure.Groups;
				this.lstGroups.SelectedIndex = Math.Max(index - 1, 0);
				this.AuditTrail = Secure.AuditTrail;
			}
			catch (ArgumentException exc)
			{
				MessageBox.Show(string.Format(SecurityRes.UnableToDeleteGroupFormat, exc.Message));
			}
		}

		private void lstGroups_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// While a group is being edited the list keeps its selection, so the edit stays on that group.
			e.Handled = this.IsGroupInEditMode;
		}

		private void lstGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this.lstGroups.SelectedItem == null)
			{
				this.btnEditGroup.IsEnabled = this.btnDeleteGroup.IsEnabled = false;
			}
			else
			{
				this.CurrentGroup = this.lstGroups.SelectedItem as Group;
				// The group named "Administrators" can be neither edited nor deleted; another
				// group can be deleted only when it has no users. For a group with two users Edit
				// is on, Delete is off and the member label is shown.
				this.btnEditGroup.IsEnabled = !this.CurrentGroup.Name.Equals("Administrators");
				this.btnDeleteGroup.IsEnabled = !this.CurrentGroup.Name.Equals("Administrators") && this.CurrentGroup.Users.Count == 0;
				this.lblUsersInGroup.Visibility = !this.CurrentGroup.Name.Equals("Administrators") && this.CurrentGroup.Users.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		private void PrintAuditTrail_Click(object sender, RoutedEventArgs e)
		{
			PrintDialog printDialog = new PrintDialog();

			//Set for redundancy
			printDialog.UserPageRangeEnabled = true;
			if (printDialog.ShowDialog() == true)
			{
				// The page size comes from the print ticket the user confirmed.
				System.Windows.Size printSize = PrintHelper.GetPrintSize(printDialog.PrintTicket);

				AuditTrailPaginator paginated = new AuditTrailPaginator(new AuditTrailPrintSource(auditGrid), printSize);
				try
				{
					paginated.Padding = new System.Windows.Thickness(9.6);
					// For a chosen page range the paginator is wrapped, and the audit line records
					// the requested first and last page and the total page count.
					if (printDialog.PageRangeSelection == PageRangeSelection.UserPages)
					{
						printDialog.PrintDocument(new PageRangeDocumentPaginator(paginated, printDialog.PageRange), SecurityRes.AuditTrail);
						Secure.WriteToAuditTrail(string.Format(SecurityRes.PrintedAuditTrailPagesFormat, printDialog.PageRange.PageFrom, printDialog.PageRange.PageTo, paginated.PageCount));
					}
					else
					{
						printDialog.PrintDocument(paginated, SecurityRes.AuditTrail);
						// An audit line is written only when PrintDocument returns without an
						// exception.
						Secure.WriteToAuditTrail(SecurityRes.PrintedAuditTrail);
					}
				}
				catch (PrintQueueException)
				{
					MessageBox.Show(SecurityRes.AuditTrailCouldNotBePrintedConfigDrivers, LORRIRIA.Properties.Resources.UnableToPrint);
				}
				catch (Exception ex)
				{
					MessageBox.Show(string.Format(SecurityRes.TheAuditTrailCouldNotBePrintedErrorFormat, ex.Message), LORRIRIA.Properties.Resources.UnableToPrint);
				}
				finally
				{
					// The paginator is disposed after every print attempt, whether it worked or
					// not.
					paginated.Dispose();
				}
			}
			
		}
	}
}
