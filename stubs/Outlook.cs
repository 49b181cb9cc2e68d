// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook): an in-memory store of
// folders, items and address-list entries, filled from a store file (Store.cs). Only the members
// that the add-in calls, plus what the stand-in host needs to drive them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlBodyFormat { olFormatUnspecified, olFormatPlain, olFormatHTML, olFormatRichText }

    public enum OlItemType { olMailItem, olContactItem }

    public enum OlUserPropertyType { olText }

    public enum OlDisplayType { olUser, olDistList, olPrivateDistList }

    public interface _Application
    {
        NameSpace Session { get; }
        Explorer ActiveExplorer();
        NameSpace GetNamespace(string type);
    }

    public class Application : _Application
    {
        private readonly Explorer explorer = new Explorer();

        public NameSpace Session { get; } = new NameSpace();

        public Explorer ActiveExplorer()
        {
            return explorer;
        }

        /// <summary>
        /// This stub ignores the argument and always gives the session, whereas Outlook supports
        /// only "MAPI" as the namespace type.
        /// </summary>
        public NameSpace GetNamespace(string type)
        {
            return Session;
        }
    }

    /// <summary>
    /// The 1-based collections of the object model.
    /// </summary>
    public class OneBased<T>
    {
        internal readonly List<T> List = new List<T>();

        public int Count { get { return List.Count; } }

        /// <summary>
        /// Only numeric indexes exist in this stub, whereas Outlook's collections such as Folders
        /// also accept an item's name as the index.
        /// </summary>
        public T this[int index] { get { return List[index - 1]; } }
    }

    public class Folders : OneBased<MAPIFolder> { }

    public class Items : OneBased<object> { }

    public class Selection : OneBased<object> { }

    public class AddressEntries : OneBased<AddressEntry> { }

    public class NameSpace
    {
        public Folders Folders { get; } = new Folders();

        internal AddressList GlobalAddressList { get; } = new AddressList();

        public AddressList GetGlobalAddressList()
        {
            return GlobalAddressList;
        }

        /// <summary>
        /// The recipient resolves when an address-list entry has that entry ID.
        /// </summary>
        public Recipient GetRecipientFromID(string entryID)
        {
            return new Recipient { AddressEntry = GlobalAddressList.AddressEntries.List.FirstOrDefault(e => e.ID == entryID) };
        }
    }

    public class Explorer
    {
        public MAPIFolder CurrentFolder { get; internal set; }
        public object CurrentView { get; internal set; }
        public Selection Selection { get; internal set; }
    }

    public class View
    {
        public string Name { get; internal set; }
    }

    public class MAPIFolder
    {
        public string Name { get; internal set; }
        public OlItemType DefaultItemType { get; internal set; }
        public Folders Folders { get; } = new Folders();
        public Items Items { get; } = new Items();
    }

    /// <summary>
    /// What mail and meeting items share. SecurityFlags, Protection and Password are store lines:
    /// the security flags that PropertyAccessor answers (without the line the property is missing,
    /// as on ordinary unsigned mail), and the protection of the body in the Word editor.
    /// </summary>
    public abstract class OutlookItem
    {
        public object RTFBody { get; set; }
        public int? SecurityFlags { get; set; }
        public WdProtectionType Protection { get; set; } = WdProtectionType.wdNoProtection;
        public string Password { get; set; }
        public UserProperties UserProperties { get; } = new UserProperties();
        public bool Saved { get; private set; }

        public PropertyAccessor PropertyAccessor { get { return new PropertyAccessor(this); } }

        public Inspector GetInspector { get { return new Inspector { WordEditor = new WordEditor(this) }; } }

        /// <summary>
        /// This stub only sets Saved, and Saved starts out false. In Outlook, Save writes the item
        /// to the store, and Saved is true for any item that has no unsaved changes.
        /// </summary>
        public void Save()
        {
            Saved = true;
        }
    }

    public class MailItem : OutlookItem
    {
        public OlBodyFormat BodyFormat { get; set; }
        public string HTMLBody { get; set; }
    }

    public class MeetingItem : OutlookItem { }

    public class Inspector
    {
        public object WordEditor { get; internal set; }
    }

    public class PropertyAccessor
    {
        private readonly OutlookItem item;

        internal PropertyAccessor(OutlookItem item)
        {
            this.item = item;
        }

        public object GetProperty(string schemaName)
        {
            if (schemaName == "http://schemas.microsoft.com/mapi/proptag/0x6E010003" && item.SecurityFlags != null)
                return item.SecurityFlags;
            throw new COMException($"The property \"{schemaName}\" is unknown or cannot be found.");
        }
    }

    public class UserProperty
    {
        public string Name { get; internal set; }
    }

    public class UserProperties
    {
        private readonly List<UserProperty> properties = new List<UserProperty>();

        public UserProperty Find(string name)
        {
            return properties.FirstOrDefault(p => p.Name == name);
        }

        /// <summary>
        /// The type and addToFolderFields arguments are ignored in this stub, whereas Outlook uses
        /// the type for the property's values.
        /// </summary>
        public UserProperty Add(string name, OlUserPropertyType type, bool addToFolderFields)
        {
            var property = new UserProperty { Name = name };
            properties.Add(property);
            return property;
        }
    }

    public class ContactItem
    {
        public string EntryID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email1Address { get; set; }
        public string Email2Address { get; set; }
        public string Email3Address { get; set; }
        public string AssistantTelephoneNumber { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string CallbackTelephoneNumber { get; set; }
        public string CarTelephoneNumber { get; set; }
        public string CompanyMainTelephoneNumber { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string ISDNNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string PagerNumber { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string RadioTelephoneNumber { get; set; }

        /// <summary>
        /// A store line: the file of the contact's picture.
        /// </summary>
        public string Picture { get; set; }

        public bool HasPicture { get { return !string.IsNullOrEmpty(Picture); } }

        public Attachments Attachments { get { return new Attachments(this); } }
    }

    public class Attachments
    {
        private readonly ContactItem contact;

        internal Attachments(ContactItem contact)
        {
            this.contact = contact;
        }

        public Attachment this[string name]
        {
            get
            {
                if (name != "ContactPicture.jpg" || !contact.HasPicture)
                    throw new COMException("Cannot find this attachment.");
                return new Attachment(contact.Picture);
            }
        }
    }

    public class Attachment
    {
        private readonly string file;

        internal Attachment(string file)
        {
            this.file = file;
        }

        public void SaveAsFile(string path)
        {
            File.Copy(file, path, true);
        }
    }

    public class DistListItem { }

    public class AddressList
    {
        public AddressEntries AddressEntries { get; } = new AddressEntries();
    }

    public class AddressEntry
    {
        internal ContactItem Contact;

        public string ID { get; set; }
        public string Address { get; set; }
        public OlDisplayType DisplayType { get; set; }

        public ExchangeUser GetExchangeUser()
        {
            return this as ExchangeUser;
        }

        public ContactItem GetContact()
        {
            return Contact;
        }
    }

    public class ExchangeUser : AddressEntry
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PrimarySmtpAddress { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
    }

    public class Recipient
    {
        public AddressEntry AddressEntry { get; internal set; }

        public string Address { get { return AddressEntry?.Address; } }

        public bool Resolve()
        {
            return AddressEntry != null;
        }
    }
}
