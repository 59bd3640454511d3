using ObdaLio;
using ObdaLio.Helpers;
using LORRIRIA.Helper_Classes;
using System.Windows;
using System.Windows.Input;

namespace LORRIRIA
{
    /// <summary>
    /// Represents a user interface error reporting view model.
    /// </summary>
    public class MTErrorVM : ViewModelCBBase
    {
        #region Properties

        /// <summary>
        /// Creates a new instance of ErrorVM.
        /// </summary>
        /// <param name="error">The error container.</param>
        public MTErrorVM(MTError error)
        {
            this.Error = error;
        }

        /// <summary>
        /// Gets the error container.
        /// </summary>
        public MTError Error { get; private set; }

        /// <summary>
        /// Gets or sets a value determining if the error information is expanded in UI.
        /// </summary>
        public bool IsExpanded
        {
            get { return this._IsExpanded; }
            set
            {
                // An unchanged value raises no notification, so bound views are not refreshed for
                // nothing.
                if (value == this._IsExpanded)
                    return;

                this._IsExpanded = value;
                // Update bindings, no need to use the messege string
                base.OnPropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// Gets the command that opens the help topic.
        /// </summary>
        public RelayCommand ViewHelpTopic { get; private set; }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Hooks up command bindings to their handlers.
        /// </summary>
        protected override void InitializeCommandBindings()
        {
            // Copy and Help are routed commands, so they reach this error only through this view
            // model's command bindings.
            this.AddCommandBinding(new CommandBinding(ApplicationCommands.Copy, this.OnCopy));
            this.AddCommandBinding(new CommandBinding(ApplicationCommands.Help, this.OnGetHelp));
        }
        #endregion

        #region Private Methods

        private void OnGetHelp(object sender, ExecutedRoutedEventArgs e)
        {
            // A null or empty topic opens the help file at its default page instead of going to a
            // topic.
            if (!string.IsNullOrEmpty(this.Error.HelpTopic))
            {
                // No parent control is passed. The topic string is handed to the help system
                // unchanged.
                System.Windows.Forms.Help.ShowHelp(null, PrivateLabel.PrivateLabel.LabelingInformation.HelpFileName, System.Windows.Forms.HelpNavigator.Topic, this.Error.HelpTopic);
            }
            else
            {
                System.Windows.Forms.Help.ShowHelp(null, PrivateLabel.PrivateLabel.LabelingInformation.HelpFileName);
            }
        }

        private void OnCopy(object sender, ExecutedRoutedEventArgs e)
        {
            // This replaces the clipboard contents with the formatted report. ToUserReportString
            // never returns null.
            Clipboard.SetText(this.Error.ToUserReportString());
        }
        #endregion

        #region Private Declarations

        private bool _IsExpanded;
        #endregion

    }
}
