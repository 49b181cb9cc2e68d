// Stand-in for Outlook as the program that hosts the add-in: it registers add-ins as regasm does,
// starts on a store file, creates and connects each registered module, does what a user does
// (selects an item, clicks a context menu's button on a contact card or a contact) and prints
// what changed. The contact card and the ribbon control that it hands to a button stand in for
// Office's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using AddinExpress.MSO;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
    public class OutlookHost
    {
        private const string ContactCardMenu = "Office.IMLayerUI.ContextMenuContactCardRecipient";
        private const string ContactMenu = "Outlook.Explorer.ContextMenuContactItem";

        public Application Application { get; }
        public List<ADXAddinModule> Modules { get; } = new List<ADXAddinModule>();

        /// <summary>
        /// Calls the assembly's [ComRegisterFunction] or [ComUnregisterFunction] methods with their type.
        /// </summary>
        public static void Register(string assemblyFile, bool register)
        {
            // Unlike regasm, which also writes the COM class registration of the public types,
            // this only invokes the static methods marked with the attribute, each with the type
            // that declares it.
            Type attribute = register ? typeof(ComRegisterFunctionAttribute) : typeof(ComUnregisterFunctionAttribute);
            foreach (Type type in Assembly.LoadFrom(Path.GetFullPath(assemblyFile)).GetTypes())
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (method.IsDefined(attribute))
                        method.Invoke(null, new object[] { type });
        }

        /// <summary>
        /// Opens the store and creates and connects each registered add-in module.
        /// </summary>
        public OutlookHost(string storeFile, int version)
        {
            Application = Store.Load(storeFile);
            if (!File.Exists(ADXAddinModule.RegistryFile))
                return;
            foreach (string[] entry in File.ReadAllLines(ADXAddinModule.RegistryFile).Select(l => l.Split('|')))
            {
                // As for an add-in that Outlook loads, its dependencies are found beside it.
                string directory = Path.GetDirectoryName(entry[1]);
                AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
                {
                    string file = Path.Combine(directory, new AssemblyName(e.Name).Name + ".dll");
                    return File.Exists(file) ? Assembly.LoadFrom(file) : null;
                };
                var module = (ADXAddinModule)Assembly.LoadFrom(entry[1]).CreateInstance(entry[2]);
                module.HostApplication = Application;
                module.HostMajorVersion = version;
                ADXAddinModule.CurrentInstance = module;
                Modules.Add(module);
            }
        }

        public void Select(string folderPath, int n, string view = "Compact")
        {
            Explorer explorer = Application.ActiveExplorer();
            explorer.CurrentFolder = Folder(folderPath);
            explorer.CurrentView = new View { Name = view };
            explorer.Selection = new Selection();
            explorer.Selection.List.Add(explorer.CurrentFolder.Items[n]);
            foreach (ADXOutlookAppEvents events in Components<ADXOutlookAppEvents>())
                events.RaiseExplorerSelectionChange(explorer);
        }

        public void ClickOnCard(string address)
        {
            Click(ContactCardMenu, new ContactCard(address));
        }

        public void ClickOnContact(int n)
        {
            Select("Contacts", n);
            Click(ContactMenu, Application.ActiveExplorer().Selection);
        }

        /// <summary>
        /// Each item that was saved or marked, with its body.
        /// </summary>
        public string Changes()
        {
            var changes = new StringBuilder();
            foreach (MAPIFolder folder in Application.Session.Folders[1].Folders.List)
                AppendChanges(changes, folder, "");
            return changes.ToString();
        }

        private void AppendChanges(StringBuilder changes, MAPIFolder folder, string path)
        {
            for (int i = 1; i <= folder.Items.Count; i++)
            {
                var item = folder.Items[i] as OutlookItem;
                bool processed = item?.UserProperties.Find("Processed") != null;
                if (item == null || !item.Saved && !processed)
                    continue;
                var mail = item as MailItem;
                string body = mail?.BodyFormat == OlBodyFormat.olFormatHTML ? mail.HTMLBody : Encoding.UTF8.GetString(item.RTFBody as byte[] ?? new byte[0]);
                changes.AppendLine($"{path}{folder.Name} {i} {item.GetType().Name}: {(item.Saved ? "saved" : "not saved")}, {(processed ? "Processed" : "not processed")}");
                changes.AppendLine("  " + body);
            }
            foreach (MAPIFolder sub in folder.Folders.List)
                AppendChanges(changes, sub, $"{path}{folder.Name}/");
        }

        public MAPIFolder Folder(string path)
        {
            MAPIFolder folder = Application.Session.Folders[1];
            foreach (string name in path.Split('/'))
                folder = folder.Folders.List.FirstOrDefault(f => f.Name == name) ?? throw new ArgumentException($"No folder {path} in the store");
            return folder;
        }

        private IEnumerable<T> Components<T>()
        {
            return Modules.SelectMany(m => m.GetContainer().Components.OfType<T>());
        }

        private void Click(string menuName, object context)
        {
            foreach (ADXRibbonContextMenu menu in Components<ADXRibbonContextMenu>().Where(m => m.ContextMenuNames.Contains(menuName)))
                foreach (ADXRibbonButton button in menu.Controls)
                    button.Click(new RibbonControl { Context = context });
        }

        private class RibbonControl : IRibbonControl
        {
            public object Context { get; set; }
        }

        /// <summary>
        /// A contact card: SMTP for an address with '@', else an entry ID.
        /// </summary>
        private class ContactCard : IMsoContactCard
        {
            public ContactCard(string address)
            {
                Address = address;
            }

            public string Address { get; }

            public MsoContactCardAddressType AddressType
            {
                // Office sets the address type of a real contact card, but this stub derives it
                // from the text alone, so any address without '@' is taken to be an entry ID.
                get { return Address.Contains("@") ? MsoContactCardAddressType.msoContactCardAddressTypeSMTP : MsoContactCardAddressType.msoContactCardAddressTypeOutlook; }
            }
        }
    }

    public static class Program
    {
        private const string Usage = @"usage: OutlookStandIn.exe register|unregister <add-in dll>
       OutlookStandIn.exe <store file> [--version N] select <folder> <n> [<view>]
       OutlookStandIn.exe <store file> [--version N] card <address or entry ID>
       OutlookStandIn.exe <store file> [--version N] contact <n>";

        public static int Main(string[] args)
        {
            List<string> arguments = args.ToList();
            try
            {
                if (arguments[0] == "register" || arguments[0] == "unregister")
                {
                    OutlookHost.Register(arguments[1], arguments[0] == "register");
                    Console.WriteLine($"{arguments[0]}ed {arguments[1]}; registry {ADXAddinModule.RegistryFile}:");
                    Console.WriteLine(File.ReadAllText(ADXAddinModule.RegistryFile));
                    return 0;
                }
                int version = 16;
                int versionAt = arguments.IndexOf("--version");
                if (versionAt >= 0)
                {
                    version = int.Parse(arguments[versionAt + 1]);
                    arguments.RemoveRange(versionAt, 2);
                }
                var host = new OutlookHost(arguments[0], version);
                foreach (ADXAddinModule module in host.Modules)
                    Console.WriteLine($"Outlook {version} loaded {module.GetType().FullName} ({module.AddinName})");
                switch (arguments[1])
                {
                    case "select": host.Select(arguments[2], int.Parse(arguments[3]), arguments.Count > 4 ? arguments[4] : "Compact"); break;
                    case "card": host.ClickOnCard(arguments[2]); break;
                    case "contact": host.ClickOnContact(int.Parse(arguments[2])); break;
                    default: throw new ArgumentException($"Unknown command {arguments[1]}");
                }
                Console.Write(host.Changes());
                // The add-in's non-modal windows need the message loop while they are open.
                while (System.Windows.Forms.Application.OpenForms.Count > 0)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(20);
                }
                return 0;
            }
            catch (System.Exception e) when (e is ArgumentException || e is FormatException || e is IOException)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(Usage);
                return 2;
            }
        }
    }
}
