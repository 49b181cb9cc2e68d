// Stand-in for the Add-in Express runtime (AddinExpress.MSO): the module base class, the context
// menus, buttons and Outlook events that an add-in declares, and the registration calls. Only the
// members that the add-in calls, plus what the stand-in host needs to drive them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace AddinExpress.MSO
{
    [Flags]
    public enum ADXRibbons
    {
        msrOutlookMailRead = 1,
        msrOutlookMailCompose = 2,
        msrOutlookAppointment = 4,
        msrOutlookContact = 8,
        msrOutlookExplorer = 16,
    }

    public enum ADXOfficeHostApp
    {
        ohaOutlook,
    }

    public interface IRibbonControl
    {
        object Context { get; }
    }

    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);

    public delegate void ADXOlExplorer_EventHandler(object sender, object explorer);

    public class ADXAddinModule : Component
    {
        /// <summary>
        /// The plain registry file: one line per module, "ProgId|assembly path|type name".
        /// </summary>
        public static readonly string RegistryFile = Path.Combine(Path.GetDirectoryName(typeof(ADXAddinModule).Assembly.Location), "addins.registry");

        public static ADXAddinModule CurrentInstance { get; internal set; }

        public object HostApplication { get; internal set; }
        public int HostMajorVersion { get; internal set; }
        public string AddinName { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }

        public virtual IContainer GetContainer()
        {
            return null;
        }

        public virtual void UninstallControls()
        {
        }

        /// <summary>
        /// Add-in Express writes the Windows registry keys that Office loads add-ins from, but this
        /// stub keeps a text file instead. It first drops the type's old line, so registering again
        /// leaves one line for each ProgId.
        /// </summary>
        public static void ADXRegister(Type t)
        {
            List<string> lines = ReadRegistry(t);
            lines.Add($"{Marshal.GenerateProgIdForType(t)}|{t.Assembly.Location}|{t.FullName}");
            File.WriteAllLines(RegistryFile, lines);
        }

        public static void ADXUnregister(Type t)
        {
            File.WriteAllLines(RegistryFile, ReadRegistry(t));
        }

        /// <summary>
        /// The registered lines, less the one of the given module's ProgId.
        /// </summary>
        private static List<string> ReadRegistry(Type except)
        {
            if (!File.Exists(RegistryFile))
                return new List<string>();
            string prefix = Marshal.GenerateProgIdForType(except) + "|";
            return File.ReadAllLines(RegistryFile).Where(l => l.Length > 0 && !l.StartsWith(prefix)).ToList();
        }
    }

    public class ADXRibbonContextMenu : Component
    {
        public ADXRibbonContextMenu(IContainer container)
        {
            container.Add(this);
        }

        public List<string> ContextMenuNames { get; } = new List<string>();
        public List<ADXRibbonButton> Controls { get; } = new List<ADXRibbonButton>();
        public ADXRibbons Ribbons { get; set; }
    }

    public class ADXRibbonButton : Component
    {
        public ADXRibbonButton(IContainer container)
        {
            container.Add(this);
        }

        public string Caption { get; set; }
        public string Id { get; set; }
        public Color ImageTransparentColor { get; set; }
        public ADXRibbons Ribbons { get; set; }

        public event ADXRibbonOnAction_EventHandler OnClick;

        internal void Click(IRibbonControl control)
        {
            OnClick?.Invoke(this, control, false);
        }
    }

    public class ADXOutlookAppEvents : Component
    {
        public ADXOutlookAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event ADXOlExplorer_EventHandler ExplorerSelectionChange;

        internal void RaiseExplorerSelectionChange(object explorer)
        {
            ExplorerSelectionChange?.Invoke(this, explorer);
        }
    }
}
