/*
 * Holds the contact details of one party for XmlSerializer, storing the address as a CDATA section
 * and comparing fields after trimming Protocol.TrimChars. Parameters uses it for Client and
 * Installer and moves every field through its dossier records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PC_Config
{
  public class PersonalInfo : IEquatable<PersonalInfo>
  {
    public string Location = string.Empty;
    /// <summary>
    /// Handled like Parameters.NotesCDATA: each '\n' read back becomes "\r\n", so multi-line
    /// addresses keep Windows line ends.
    /// </summary>
    [XmlElement("Address")]
    public XmlCDataSection AddressCDATA
    {
      get
      {
        return new XmlDocument().CreateCDataSection(this.Address);
      }
      set
      {
        StringBuilder result = new StringBuilder();
        string buffer = value.InnerText;
        for (int i = 0; i < buffer.Length; i++)
        {
          if (buffer[i] == '\n')
          {
            result.Append('\r');
            result.Append('\n');
          }
          else
          {
            result.Append(buffer[i]);
          }
        }
        Address = result.ToString();
      }
    }
    [XmlIgnore]
    public string Address = string.Empty;
    public string Phone = string.Empty;
    public string Fax = string.Empty;
    public string Email = string.Empty;
    /// <summary>
    /// Created by the constructor; the dossier setter adds to this list rather than replacing it.
    /// </summary>
    public List<string> Contacts;

    public PersonalInfo()
    {
      this.Contacts = new List<string>();
    }

    /// <summary>
    /// Compares the five text fields after trimming, then checks that each trimmed contact of this
    /// object appears among other's trimmed contacts. Extra contacts in other and the counts are
    /// not checked, so {A} equals {A, B} but {A, B} does not equal {A}. other must not be null.
    /// </summary>
    public bool Equals(PersonalInfo other)
    {
      var result = true;
      var trimmedContacts = new List<string>();

      other.Contacts.ForEach(s =>
      {
        trimmedContacts.Add(s.Trim(Protocol.TrimChars));
      });

      if (this.Location.Trim(Protocol.TrimChars) != other.Location.Trim(Protocol.TrimChars))
      {
        result = false;
      }
      if (this.Address.Trim(Protocol.TrimChars) != other.Address.Trim(Protocol.TrimChars))
      {
        result = false;
      }
      if (this.Phone.Trim(Protocol.TrimChars) != other.Phone.Trim(Protocol.TrimChars))
      {
        result = false;
      }
      if (this.Fax.Trim(Protocol.TrimChars) != other.Fax.Trim(Protocol.TrimChars))
      {
        result = false;
      }
      if (this.Email.Trim(Protocol.TrimChars) != other.Email.Trim(Protocol.TrimChars))
      {
        result = false;
      }

      foreach (var s in this.Contacts)
      {
        if (trimmedContacts.Contains(s.Trim(Protocol.TrimChars)))
        {
          continue;
        }

        result = false;
        break;
      }

      return result;
    }

    /// <summary>
    /// Joins the five text fields with ", " and leaves the contacts out.
    /// </summary>
    public override string ToString()
    {
      var result = new StringBuilder();

      result.Append(Location);
      result.Append(", ");
      result.Append(Address);
      result.Append(", ");
      result.Append(Phone);
      result.Append(", ");
      result.Append(Fax);
      result.Append(", ");
      result.Append(Email);

      return result.ToString();
    }
  }
}
