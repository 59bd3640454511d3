/*
 * Dialog for creating or editing a Contact. The parameterless constructor binds a new Contact; the
 * other constructor binds the given one and sets the edit title. OK closes the dialog with a true
 * result only if the email matches the pattern.
 */
using System.Windows;
using System.Windows.Controls;
using LORRIRIA.Email;

namespace LORRIRIA
{
    public partial class ContactDialog : ObdaLio.IconlessWindow
    {
        private Contact _Contact;
        public Contact Contact
        {
            get { return _Contact; }
            private set { _Contact = value; }
        }

        public ContactDialog()
        {
            InitializeComponent();

            Contact = new Contact();
            this.DataContext = Contact;

            txtFirst.Focus();
        }

        /// <summary>
        /// this() runs first, so a blank Contact is created and then replaced by the one passed in.
        /// </summary>
        public ContactDialog(Contact contact)
            : this()
        {
            Contact = contact;
            this.DataContext = Contact;

            this.Title = LORRIRIA.Properties.Resources.EditContactTitle;
        }

        private bool ValidateEmail()
        {
            string sEmailAddress = Contact.Email;
            if (sEmailAddress == null || sEmailAddress == string.Empty || !System.Text.RegularExpressions.Regex.IsMatch(sEmailAddress, @"^(([^<>()[\]\\.,;:\s@\""]+" + @"(\.[^<>()[\]\\.,;:\s@\""]+)*)|(\"".+\""))@" + @"((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\])|(([a-zA-Z\-0-9]+\.)+" + @"[a-zA-Z]{2,}))$"))
                return false;

            return true;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidateEmail())
            {
                MessageBox.Show(LORRIRIA.Properties.Resources.EmailMustBeInAValidFormat, LORRIRIA.Properties.Resources.InvalidEmailFormat);
                return;
            }

            // Setting DialogResult closes a window opened with ShowDialog, and ShowDialog returns
            // true.
            this.DialogResult = true;
        }        
    }
}
