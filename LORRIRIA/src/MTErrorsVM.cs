using VelleNix;
using ObdaLio;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace LORRIRIA
{
    /// <summary>
    /// Represents an ordered collection of <see cref="MTErrorVM"/> instances.
    /// </summary>
    public class MTErrorsVM : ViewModelCBBase
    {
        #region Properties

        /// <summary>
        /// Creates a new instance of ErrorsVM.
        /// </summary>
        public MTErrorsVM()
        {
            // Bindings see a read-only view of the same list. Every change goes through _Errors_,
            // so the view cannot add or remove items.
            this._Errors = new ReadOnlyObservableCollection<MTErrorVM>(this._Errors_);
            // Clear-all is enabled only while the list has items. It also resets HasActiveErrors.
            this.ClearAllErrorsCommand = new RelayCommand(
                val =>
                {
                    this._Errors_.Clear();
                    this.HasActiveErrors = false;
                },
                val => this._Errors_.Count > 0
            );
        }

        /// <summary>
        /// Gets the errors (sorted newest to oldest).
        /// </summary>
        public ReadOnlyObservableCollection<MTErrorVM> Errors
        {
            get { return this._Errors; }
        }

        /// <remarks />
        public ICommand ClearAllErrorsCommand { get; private set; }

        /// <summary>
        /// Gets or sets a value determining if the ErrorsVM has any active errors.
        /// </summary>
        public bool HasActiveErrors
        {
            get { return this._HasActiveErrors; }
            set
            {
                if (value == this._HasActiveErrors)
                    return;

                this._HasActiveErrors = value;

                // Update bindings, no need to use the messege string
                base.OnPropertyChanged("HasActiveErrors");
            }
        }

        /// <summary>
        /// Gets or sets the error that is current selected.
        /// </summary>
        public MTErrorVM SelectedError
        {
            get { return this._SelectedError; }
            set
            {
                if (value == this._SelectedError)
                    return;

                this._SelectedError = value;

                // Update bindings, no need to use the messege string
                base.OnPropertyChanged("SelectedError");
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Adds an error to the view.
        /// </summary>
        /// <param name="error">The error to add.</param>
        public void AddError(MTError error)
        {
            // The work is queued on the UI dispatcher because the bound collection must change on
            // the UI thread. This lets callers on any thread add errors. The call is asynchronous,
            // so the error is not yet in Errors when AddError returns. It needs
            // Application.Current to be non-null.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Inserting at index 0 keeps the list ordered newest to oldest. The new error then
                // becomes the selection.
                this._Errors_.Insert(0, new MTErrorVM(error));
                this.SelectedError = this._Errors_.FirstOrDefault();
                this.HasActiveErrors = true;
            }));
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Hooks up command bindings to their handlers.
        /// </summary>
        protected override void InitializeCommandBindings()
        {
            this.AddCommandBinding(new CommandBinding(ApplicationCommands.Delete, this.OnDelete, this.CanDelete));
        }
        #endregion

        #region Private Methods

        private void OnDelete(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter whose text is "true" in any case clears every error. This covers both a
            // bool true and the string "True". Any other parameter removes only the selected
            // error.
            if (e.Parameter != null && e.Parameter.ToString().Equals(true.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                this._Errors_.Clear();
            }
            else if (this.SelectedError != null)
            {
                this._Errors_.Remove(this.SelectedError);
            }

            // After a delete, the selection moves to the newest remaining error, or null when the
            // list is empty. A null selection disables Delete through CanDelete.
            this.SelectedError = this._Errors_.FirstOrDefault();
            e.Handled = true;

            this.HasActiveErrors = false;
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.SelectedError != null;
        }
        #endregion

        #region Private Declarations

        private readonly ObservableCollection<MTErrorVM> _Errors_ = new ObservableCollection<MTErrorVM>();
        private readonly ReadOnlyObservableCollection<MTErrorVM> _Errors;
        private bool _HasActiveErrors;
        private MTErrorVM _SelectedError;

        #endregion
    }
}
