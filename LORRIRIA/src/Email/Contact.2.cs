/*
 * A serializable contact with name, display, email and phone strings. Two contacts count as equal
 * when their email addresses compare equal, whatever the other fields hold. Clone returns a new
 * contact with all five fields copied.
 */
using System;

namespace LORRIRIA.Email
{
  [Serializable]
  public class Contact : IEquatable<Contact>, ICloneable
  {
    public Contact()
    {
      string name = string.Empty;
      // All five fields start as empty strings rather than null, so ToString and Equals work on a
      // new contact.
      First = Last = Display = Email = Phone = name;
    }

    public string First { get; set; }
    public string Last { get; set; }
    public string Display { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }

    public override string ToString()
    {
      return String.Format(Properties.Resources.ContactDisplayFormat, Display, Email);
    }

    #region IEquatable<Contact> Members

    public bool Equals(Contact other)
    {
      // String.CompareTo compares case-sensitively under the current culture, so emails that
      // differ only in letter case are not equal.
      return Email.CompareTo(other.Email) == 0;
    }

    #endregion

    #region ICloneable Members

    public object Clone()
    {
      Contact c = new Contact();
      c.First = this.First;
      c.Last = this.Last;
      c.Display = this.Display;
      c.Email = this.Email;
      c.Phone = this.Phone;
      return c;
    }

    #endregion
  }
}
