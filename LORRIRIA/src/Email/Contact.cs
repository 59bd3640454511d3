using System;

namespace LORRIRIA.Email {
  /// <summary>
  /// Represents contact email information.
  /// </summary>
  [Serializable]
  public class Contact : IEquatable<Contact>, ICloneable {
    /// <summary>
    /// Default constructor.
    /// </summary>
    public Contact() {
      Phone = First = Last = Display = string.Empty;
      // Email starts null, unlike the other fields. Equals compares only Email (case- and
      // culture-sensitive), so two new contacts count as equal. ToString then gives, for example,
      // "Ann ()".
      Email = null;
    }

    #region First

    private string _first;
    /// <summary>
    /// Get/Set the first name.
    /// </summary>
    public string First {
      get => _first;
      set => _first = value;
    }

    #endregion
    #region Last

    private string _last;
    /// <summary>
    /// Get/Set the last name.
    /// </summary>
    public string Last {
      get => _last;
      set => _last = value;
    }

    #endregion
    #region Display

    private string _display;
    /// <summary>
    /// Get/Set the display name.
    /// </summary>
    public string Display {
      get => _display;
      set => _display = value;
    }

    #endregion
    #region Email

    private string _email;
    /// <summary>
    /// Get/Set the email address.
    /// </summary>
    public string Email {
      get => _email;
      set => _email = value;
    }

    #endregion
    #region Phone

    private string _phone;
    /// <summary>
    /// Get/Set the phone number.
    /// </summary>
    public string Phone {
      get => _phone;
      set => _phone = value;
    }

    #endregion

    /// <summary>
    /// Returns the <seealso cref="Display"/> name and the <seealso cref="Email"/> of the contact.
    /// </summary>
    public override string ToString() => string.Format("{0} ({1})", Display, Email);

    /// <summary>
    /// Determines in the same <seealso cref="Email"/>.
    /// </summary>
    /// <returns>True, if the email are the same.</returns>
    public bool Equals(Contact other) => other != null && string.Compare(Email, other.Email) == 0;

    /// <summary>
    /// Compares as <seealso cref="Equals(Contact)"/>, so a loaded copy selects its contact in a list.
    /// </summary>
    public override bool Equals(object obj) => Equals(obj as Contact);

    /// <summary>
    /// Hashes the <seealso cref="Email"/> the way <seealso cref="Equals(Contact)"/> compares it, so
    /// Except and other hashed look-ups find equal contacts that are different instances.
    /// </summary>
    public override int GetHashCode() => Email == null ? 0 : StringComparer.CurrentCulture.GetHashCode(Email);

    /// <summary>
    /// Creates a copy of the contact.
    /// </summary>
    public object Clone() {
      // Member-wise copy. Every field is an immutable string, so the copy and the original share
      // nothing that can change.
      Contact result = new Contact {
        First = First,
        Last = Last,
        Display = Display,
        Email = Email,
        Phone = Phone
      };
      return result;
    }
  }
}
