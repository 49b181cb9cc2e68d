// The stand-in Outlook's store file: plain text that a user writes. Each block "[Kind Folder/Path]"
// adds an item of that kind to the folder (made on first use, for contact items when the item is
// a contact or a contact group), and each "Property=Value" line under it sets that property of the item.
// Kind MailItem, MeetingItem, ContactItem or DistListItem; in the folder "GAL", address-list
// entries of kind ExchangeUser, ContactItem or DistList. Lines starting with '#' are comments.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Microsoft.Office.Interop.Outlook
{
    internal static class Store
    {
        public static Application Load(string file)
        {
            var application = new Application();
            var root = new MAPIFolder { Name = "Personal Folders" };
            application.Session.Folders.List.Add(root);
            AddressEntries entries = application.Session.GlobalAddressList.AddressEntries;
            object current = null;
            foreach (string line in File.ReadAllLines(file).Select(l => l.Trim()))
            {
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string[] head = line.Substring(1, line.Length - 2).Split(new[] { ' ' }, 2);
                    current = head[1] == "GAL" ? AddEntry(entries, head[0]) : AddItem(root, head[0], head[1]);
                    continue;
                }
                int equals = line.IndexOf('=');
                if (current == null || equals < 0)
                    throw new FormatException($"Not a store line: {line}");
                string name = line.Substring(0, equals).Trim();
                string value = line.Substring(equals + 1);
                if (name == "Picture")
                    value = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), value);
                Set(current, name, value);
            }
            foreach (AddressEntry entry in entries.List.Where(e => e.Contact != null))
            {
                entry.ID = entry.Contact.EntryID;
                entry.Address = entry.Contact.Email1Address;
            }
            return application;
        }

        private static object AddEntry(AddressEntries entries, string kind)
        {
            AddressEntry entry;
            switch (kind)
            {
                case "ExchangeUser": entry = new ExchangeUser(); break;
                case "ContactItem": entry = new AddressEntry { Contact = new ContactItem() }; break;
                case "DistList": entry = new AddressEntry { DisplayType = OlDisplayType.olDistList }; break;
                default: throw new FormatException($"Not an address-list kind: {kind}");
            }
            entries.List.Add(entry);
            return (object)entry.Contact ?? entry;
        }

        private static object AddItem(MAPIFolder root, string kind, string path)
        {
            object item;
            switch (kind)
            {
                case "MailItem": item = new MailItem(); break;
                case "MeetingItem": item = new MeetingItem(); break;
                case "ContactItem": item = new ContactItem(); break;
                case "DistListItem": item = new DistListItem(); break;
                default: throw new FormatException($"Not an item kind: {kind}");
            }
            MAPIFolder folder = root;
            foreach (string name in path.Split('/'))
            {
                MAPIFolder sub = folder.Folders.List.FirstOrDefault(f => f.Name == name);
                if (sub == null)
                {
                    bool contacts = item is ContactItem || item is DistListItem;
                    sub = new MAPIFolder { Name = name, DefaultItemType = contacts ? OlItemType.olContactItem : OlItemType.olMailItem };
                    folder.Folders.List.Add(sub);
                }
                folder = sub;
            }
            folder.Items.List.Add(item);
            return item;
        }

        /// <summary>
        /// Sets the property by its name: enums by their member name, RTFBody as the bytes of the text.
        /// </summary>
        private static void Set(object target, string name, string value)
        {
            PropertyInfo property = target.GetType().GetProperty(name);
            if (property == null || !property.CanWrite)
                throw new FormatException($"{target.GetType().Name} has no property {name}");
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            property.SetValue(target, type == typeof(object) ? Encoding.UTF8.GetBytes(value)
                : type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type));
        }
    }
}
