/*
 * Holds a contact's first and last name, display name, email and phone as plain strings, and is
 * marked serializable so it can be copied or stored whole. Equality is decided by the email alone,
 * and Clone copies all five values into a fresh instance.
 */
using System;
 
namespace LORRIRIA.Email
{
    [Serializable]
    public class Contact : IEquatable<Contact>, ICloneable
    {
        private string _First;
        private string _Last;
        private string _Display;
        private string _Email;
        private string _Phone;
        public Contact()
        {
            var defaultVal = String.Empty;
            // Every property starts as an empty string rather than null, so ToString and Equals
            // work on a freshly built contact.
            First = Last = Display = this.Email = Phone = defaultVal;
        }

        public string First 
        {
            get { return _First; }
            set { _First = value; }
        }

        public string Last
        {
            get { return _Last; }
            set { _Last = value; }
        }

        public string Display
        {
            get { return _Display; }
            set { _Display = value; }
        }

        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        public string Phone
        {
            get { return _Phone; }
            set { _Phone = value; }
        }

        public override string ToString()
        {
            return String.Format("{0} ({1})", this.Display, this.Email);
        }

        #region IEquatable Implementation

        public bool Equals(Contact other)
        {
            // Only Email is compared, so two contacts with the same address but different names or
            // phones count as equal.
            return Email.CompareTo(other.Email) == 0;
        }
        #endregion
        #region ICloneable Implementation

        public object Clone()
        {
            // Strings are immutable, so copying the five references gives a clone that changes
            // independently.
            var newContact = new Contact();
            newContact.First = First;
            newContact.Last = Last;
            newContact.Display = Display;
            newContact.Email = this.Email;
            newContact.Phone = Phone;
            return newContact;
        }
        #endregion
    }
}
