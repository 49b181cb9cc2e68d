/*
 * Outlook add-in module with two jobs. When the Inbox selection changes in the Compact or Single
 * view, it turns phone numbers in the first selected mail or meeting item into call hyperlinks:
 * HTML bodies go through Utils, and RTF bodies are edited through the item's Word editor and read
 * back from a temporary RTF file. Each item is handled once; it is skipped if it is encrypted or
 * signed, and a user property marks it after its first check. Two context-menu Call buttons, one
 * on contact cards and one on contact items, turn the clicked person into a CalleeInfo, looking in
 * contact folders before the global address list, and either dial or open a dialog. Every COM
 * object a method obtains is held in a local and released in its finally block through
 * ReleaseComObject.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using Microsoft.Office.Interop.Outlook;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;
using Exception = System.Exception;
using OutlookClickToCall.Models;
using System.Text;

namespace OutlookClickToCall
{
    [Guid("99470320-3A01-4281-AA9D-3E2A7ACA55EC")]
    [ProgId("OutlookClickToCall.AddinModule")]
    public partial class AddinModule : AddinExpress.MSO.ADXAddinModule
    {
        /// <summary>
        /// Visual styles are enabled before InitializeComponent, so the CallDialog and message
        /// boxes shown later are drawn with themed controls.
        /// </summary>
        public AddinModule()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            InitializeComponent();
        }

        /// <summary>
        /// The container is created lazily in case it is asked for before InitializeComponent has
        /// set it; components added to it are disposed by the designer's Dispose override.
        /// </summary>
        public override System.ComponentModel.IContainer GetContainer()
        {
            if (components == null)
                components = new System.ComponentModel.Container();

            return components;
        }

        /// <summary>
        /// This runs when the assembly is registered for COM, and ADXRegister writes the add-in's
        /// registration for the given type; AddinUnregister below undoes it.
        /// </summary>
        [System.Runtime.InteropServices.ComRegisterFunction()]
        public static void AddinRegister(Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXRegister(t);
        }

        [System.Runtime.InteropServices.ComUnregisterFunction()]
        public static void AddinUnregister(Type t)
        {
            AddinExpress.MSO.ADXAddinModule.ADXUnregister(t);
        }

        public override void UninstallControls()
        {
            base.UninstallControls();
        }

        /// <summary>
        /// The cast uses the as operator, so this returns null whenever the running module is not
        /// an AddinModule.
        /// </summary>
        public static AddinModule CurrentInstance
        {
            get
            {
                return AddinExpress.MSO.ADXAddinModule.CurrentInstance as AddinModule;
            }
        }

        /// <summary>
        /// This is null if the host is not Outlook, which SupportedApps set in InitializeComponent
        /// should rule out.
        /// </summary>
        public Microsoft.Office.Interop.Outlook._Application OutlookApp
        {
            get
            {
                return HostApplication as Microsoft.Office.Interop.Outlook._Application;
            }
        }

        #region Outlook Event Handlers
        /// <summary>
        /// This is a MAPI property tag read through PropertyAccessor.GetProperty; its low four hex
        /// digits 0003 give the long integer type, and the two masks below test its bits.
        /// </summary>
        private const string PR_SECURITY_FLAGS = @"http://schemas.microsoft.com/mapi/proptag/0x6E010003";
        private const int PR_ENCRYPTED = 0x0001;
        private const int PR_SIGNED = 0x0002;
        /// <summary>
        /// A user property of this name on an item records that its body was already checked; both
        /// CheckProcessed overloads read and add it.
        /// </summary>
        public const string PROP_MailItemProcessed = @"Processed";

        /// <summary>
        /// Only the first item of the selection is processed, and only when the current folder's
        /// display name is exactly Inbox and the view is named Compact or Single. Any other folder,
        /// including Inbox subfolders, is ignored.
        /// </summary>
        private void adxOutlookEvents_ExplorerSelectionChange(object sender, object explorer)
        {
            Explorer exp = null;
            MAPIFolder folder = null;
            Selection selection = null;
            Microsoft.Office.Interop.Outlook.View view = null;
            object selItem = null;

            try
            {
                exp = explorer as Explorer;
                // If the argument is not an Explorer, exp is null, and the exception it causes is
                // reported by the catch below in a message box.
                folder = exp.CurrentFolder;
                if (folder.Name != @"Inbox")
                    return;

                view = exp.CurrentView as Microsoft.Office.Interop.Outlook.View;
                selection = exp.Selection;
                if (selection == null || selection.Count == 0)
                    return;

                // Outlook collections are 1-based, so index 1 is the first selected item.
                selItem = selection[1];
                if (selItem == null)
                    return;

                if (view.Name == @"Compact" || view.Name == @"Single")
                {
                    // An item that is neither a MailItem nor a MeetingItem, such as a task, passes
                    // through both checks untouched.
                    if (selItem is MailItem)
                        ProcessMailItem(selItem as MailItem);
                    if (selItem is MeetingItem)
                        ProcessMeetingItem(selItem as MeetingItem);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show($"An error has occured in parsing email for phone numbers: {exc.Message}");
            }
            finally
            {
                ReleaseComObject(selItem);
                ReleaseComObject(selection);
                ReleaseComObject(folder);
                ReleaseComObject(view);
            }
        }

        /// <summary>
        /// This handler serves the contact card shown for a recipient. It refuses host major
        /// versions of 11 and lower, reads the card from the ribbon context and reduces it to a
        /// lowercased SMTP address. It searches Outlook contact folders first and the global
        /// address list only when they give nothing.
        /// </summary>
        private void adxRibbonRecipientButtonCall_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            if (HostMajorVersion <= 11)
            {
                MessageBox.Show("Outlook version not supported");
                return;
            }

            CalleeInfo callee = null;
            Recipient recipient = null;
            AddressEntry addressEntry = null;
            Microsoft.Office.Interop.Outlook.ExchangeUser exchUser = null;
            NameSpace outlookNamespace = null;
            Microsoft.Office.Core.IMsoContactCard card = null;

            try
            {
                card = control.Context as Microsoft.Office.Core.IMsoContactCard;
                outlookNamespace = OutlookApp.Session;
                if (card.AddressType == MsoContactCardAddressType.msoContactCardAddressTypeSMTP)
                {
                    if (!string.IsNullOrEmpty(card.Address))
                    {
                        string email = card.Address.ToLower();
                        callee = FindContactByEmailPart(email);
                        if (callee == null)
                            callee = FindContactInGAL(email);
                    }
                }
                else
                {
                    // For other address types, card.Address is treated as an entry ID. If the
                    // recipient cannot be resolved, the method returns silently without any
                    // message.
                    recipient = outlookNamespace.GetRecipientFromID(card.Address);
                    if (!recipient.Resolve())
                        return;

                    // Distribution lists, both Exchange and private ones, are refused, since a
                    // group has no single number to dial.
                    if (recipient.AddressEntry.DisplayType == OlDisplayType.olDistList || recipient.AddressEntry.DisplayType == OlDisplayType.olPrivateDistList)
                    {
                        MessageBox.Show("Unable to call a recipients group.");
                        return;
                    }

                    addressEntry = recipient.AddressEntry;
                    exchUser = addressEntry.GetExchangeUser();
                    // The Exchange user's primary SMTP address is preferred; without an Exchange
                    // user, recipient.Address is used as it stands, and an empty address leaves
                    // callee null.
                    string email = exchUser != null ? exchUser.PrimarySmtpAddress : recipient.Address;
                    if (!string.IsNullOrEmpty(email))
                    {
                        email = email.ToLower();
                        callee = FindContactByEmailPart(email);
                        if (callee == null)
                            callee = FindContactInGAL(email);
                    }
                }

                if (callee != null)
                    BringUp_DialOutForm(callee);
                else
                    MessageBox.Show("Recipient not found in contacts list");
            }
            catch (Exception)
            {
                // Any exception, for example a null card when the context is not a contact card,
                // gives the same message as a failed lookup.
                MessageBox.Show("Recipient not found in contacts list");
            }
            finally
            {
                ReleaseComObject(exchUser);
                ReleaseComObject(addressEntry);
                ReleaseComObject(recipient);
                ReleaseComObject(card);
                ReleaseComObject(outlookNamespace);
            }
        }

        /// <summary>
        /// This handler serves contact items. It ignores the control's context and uses the first
        /// item selected in the active explorer, so an empty selection throws on selection[1], and
        /// the empty catch swallows that without any message.
        /// </summary>
        private void adxRibbonContactButtonCall_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            Explorer exp = null;
            Selection selection = null;
            object selectedObject = null;
            try
            {
                exp = OutlookApp.ActiveExplorer();
                selection = exp.Selection;
                selectedObject = selection[1];

                if (selectedObject is ContactItem)
                {
                    // The contact becomes a CalleeInfo directly, with no email lookup.
                    CalleeInfo callee = CalleeInfo.FromOutlookContact(selectedObject as ContactItem);
                    BringUp_DialOutForm(callee);
                }
                else if (selectedObject is DistListItem)
                {
                    MessageBox.Show("Unable to call a contacts group");
                }
                else
                {
                    MessageBox.Show("Selected item is not a contact");
                }
            }
            catch (Exception)
            {
                // go to return
            }
            finally
            {
                ReleaseComObject(selectedObject);
                ReleaseComObject(selection);
                ReleaseComObject(exp);
            }
        }
        #endregion

        #region Processors
        /// <summary>
        /// The item is checked for security before CheckProcessed, because CheckProcessed adds the
        /// marker; an encrypted item therefore never gets a marker and is tested again on every
        /// selection. Plain-text bodies match neither case and stay unchanged.
        /// </summary>
        private void ProcessMailItem(MailItem item)
        {
            try
            {
                if (IsEncryptedOrSigned(item))
                    return;

                if (CheckProcessed(item))
                    return;

                switch (item.BodyFormat)
                {
                    case OlBodyFormat.olFormatHTML:
                        ProcessHTML(item);
                        break;
                    case OlBodyFormat.olFormatRichText:
                        ProcessRTF(item);
                        break;
                }
            }
            catch (Exception)
            {
                // to return
            }
        }

        /// <summary>
        /// Meeting items always take the RTF path, whatever their body format.
        /// </summary>
        private void ProcessMeetingItem(MeetingItem item)
        {
            try
            {
                if (IsEncryptedOrSigned(item))
                    return;

                if (CheckProcessed(item))
                    return;

                ProcessRTF(item);
            }
            catch (Exception exc)
            {
                // to return
            }
        }

        /// <summary>
        /// Utils.ProcessHTMLBody returns the rewritten HTML, and an empty or null result leaves the
        /// item unchanged and unsaved.
        /// </summary>
        private void ProcessHTML(MailItem item)
        {
            string newHTMLBody = Utils.ProcessHTMLBody(item.HTMLBody);
            if (!string.IsNullOrEmpty(newHTMLBody))
            {
                item.HTMLBody = newHTMLBody;
                item.Save();
            }
        }

        /// <summary>
        /// An empty or missing RTF body returns before any Word object is opened. Otherwise Save
        /// runs even when no new body came back, which also stores the marker that CheckProcessed
        /// added.
        /// </summary>
        private void ProcessRTF(MeetingItem item)
        {
            byte[] rtfBody = item.RTFBody as byte[];
            if (rtfBody == null || rtfBody.Length == 0)
                return;

            try
            {
                byte[] newRtfBody = ProcessRTFBody(item);
                if (newRtfBody != null)
                    item.RTFBody = newRtfBody;
                item.Save();
            }
            catch (Exception exc)
            {
                // to return
            }
        }

        /// <summary>
        /// This mail overload has the same steps as the meeting overload above: a new body replaces
        /// RTFBody only when one came back, and Save runs in both cases.
        /// </summary>
        private void ProcessRTF(MailItem item)
        {
            byte[] rtfBody = item.RTFBody as byte[];
            if (rtfBody == null || rtfBody.Length == 0)
                return;

            try
            {
                byte[] newRtfBody = ProcessRTFBody(item);
                if (newRtfBody != null)
                    item.RTFBody = newRtfBody;
                item.Save();
            }
            catch (Exception exc)
            {
                // to return
            }
        }

        /// <summary>
        /// The dynamic parameter lets mail and meeting items share this path, since only
        /// GetInspector is called. The item's inspector exposes its body as a Word document through
        /// WordEditor, and any failure returns null.
        /// </summary>
        private byte[] ProcessRTFBody(dynamic item)
        {
            Inspector insp = null;
            Word.Document doc = null;
            byte[] result = null;
            try
            {
                insp = item.GetInspector;
                doc = insp.WordEditor as Word.Document;
                result = ProcessRTFDoc(doc);
            }
            catch (Exception exc)
            {

            }
            finally
            {
                ReleaseComObject(doc);
                ReleaseComObject(insp);
            }

            return result;
        }

        /// <summary>
        /// Documents with a password, or with protection that cannot be removed, are skipped and
        /// give null. Otherwise the whole content text is scanned for phone numbers, and each match
        /// is linked in place. The document is then saved to a temporary RTF file whose bytes are
        /// returned. The isTest flag only makes GetTempRtfFileBytes close the document after
        /// saving.
        /// </summary>
        private byte[] ProcessRTFDoc(Word.Document doc, bool isTest = false)
        {
            Word.Range r = null;
            byte[] newRtfBytes = null;
            try
            {
                if (!doc.HasPassword && UnprotectDoc(doc))
                {
                    r = doc.Content;
                    List<ValidatedMatch> matches;
                    // ParseText may leave matches null, which the next check allows for.
                    Utils.ParseText(r.Text, out matches);
                    if (matches != null && matches.Count > 0)
                    {
                        foreach (ValidatedMatch m in matches)
                        {
                            ProcessMatchedPhone(m, doc, r);
                        }
                    }
                    // The name is the current tick count, such as 638000000000000000.rtf, so calls
                    // made at different ticks write to different files.
                    string fileName = $"{DateTime.Now.Ticks}.rtf";
                    newRtfBytes = GetTempRtfFileBytes(doc, fileName, isTest);
                }
            }
            catch (Exception exc)
            {
                // to return
            }
            finally
            {
                ReleaseComObject(r);
            }

            return newRtfBytes;
        }

        /// <summary>
        /// Links the match's raw text to votel:// and its formatted value, the same link that the
        /// HTML path writes. The text is sought from a fresh content range each time, since a found
        /// range is moved onto the text that it found.
        /// </summary>
        private void ProcessMatchedPhone(ValidatedMatch m, Word.Document doc, Word.Range r)
        {
            Word.Range found = null;
            Word.Find find = null;
            Word.Hyperlinks links = null;
            Word.Hyperlink link = null;
            // Word's Find and Hyperlinks methods take their arguments by reference as object, so
            // the text, the address and the Missing placeholder are held in object locals.
            object findText = m.RawValue;
            object address = $"votel://{m.FormattedValue}";
            object missing = System.Reflection.Missing.Value;
            try
            {
                found = doc.Content;
                find = found.Find;
                // Only the find text is given; the other fourteen arguments are Missing, so Word's
                // defaults apply. For each match, only the first occurrence from the start of the
                // document gets the link.
                if (find.Execute(ref findText, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing))
                {
                    links = doc.Hyperlinks;
                    // A successful Execute has moved found onto the matched text, so the hyperlink
                    // covers exactly the raw phone number.
                    link = links.Add(found, ref address, ref missing, ref missing, ref missing, ref missing);
                }
            }
            catch (Exception exc)
            {
                // to return
            }
            finally
            {
                ReleaseComObject(link);
                ReleaseComObject(links);
                ReleaseComObject(find);
                ReleaseComObject(found);
            }
        }

        private CalleeInfo FindContactByEmailPart(string email)
        {
            NameSpace outlookNamespace = null;
            Folders folders = null;
            email = string.IsNullOrEmpty(email) ? email : email.Replace(@"'", string.Empty).Replace("\"", string.Empty);

            try
            {
                outlookNamespace = OutlookApp.GetNamespace("MAPI");
                folders = outlookNamespace.Folders;
                return FindContactByEmailAddress(email, folders);
            }
            catch (Exception exc)
            {
                return null;
            }
            finally
            {
                ReleaseComObject(folders);
                ReleaseComObject(outlookNamespace);
            }
        }

        /// <summary>
        /// This is a depth-first search: a folder whose default item type is contacts is scanned
        /// before its subfolders, and the first match ends the whole search. A folder that throws
        /// is skipped and the loop goes on to the next folder.
        /// </summary>
        private CalleeInfo FindContactByEmailAddress(string email, Folders folders)
        {
            if (folders == null || folders.Count == 0)
                return null;
            try
            {
                for (int i = 1; i <= folders.Count; i++)
                {
                    CalleeInfo result = null;
                    MAPIFolder folder = null;
                    Folders subFolders = null;
                    try
                    {
                        folder = folders[i];
                        // Only the folder's default item type is checked, so contacts stored in a
                        // mail folder are never scanned.
                        if (folder.DefaultItemType == OlItemType.olContactItem)
                        {
                            result = FindContactInFolder(email, folder);
                            if (result != null)
                                return result;
                        }
                        subFolders = folder.Folders;
                        result = FindContactByEmailAddress(email, subFolders);
                        if (result != null)
                            return result;
                    }
                    catch (Exception exc)
                    {

                    }
                    finally
                    {
                        ReleaseComObject(subFolders);
                        ReleaseComObject(folder);
                    }
                }
                return null;
            }
            catch (Exception exc)
            {
                return null;
            }
        }

        /// <summary>
        /// This is a linear scan of every item in the folder. It compares the lowercased Email1,
        /// Email2 and Email3 addresses with the lowercased search address, and a null address
        /// counts as empty. Items that are not ContactItem, such as contact groups, are skipped,
        /// and an item that throws is passed over.
        /// </summary>
        private CalleeInfo FindContactInFolder(string email, MAPIFolder folder)
        {
            Microsoft.Office.Interop.Outlook.Items items = null;
            try
            {
                items = folder.Items;
                string emailFilter = email.ToLower();
                for (int j = 1; j <= items.Count; j++)
                {
                    // The item is typed dynamic so that its email properties are bound at run time
                    // after the ContactItem test.
                    dynamic contactItem = null;
                    try
                    {
                        contactItem = items[j];
                        if (contactItem is ContactItem && (((((contactItem.Email1Address ?? string.Empty).ToLower() == emailFilter)
                            || (contactItem.Email2Address ?? string.Empty).ToLower() == emailFilter)
                            || (contactItem.Email3Address ?? string.Empty).ToLower() == emailFilter)))
                            return CalleeInfo.FromOutlookContact(contactItem as ContactItem);
                    }
                    catch (Exception exc)
                    {
                        // go to next one
                    }
                    finally
                    {
                        ReleaseComObject(contactItem);
                    }
                }
                return null;
            }
            catch (Exception exc)
            {
                return null;
            }
            finally
            {
                ReleaseComObject(items);
            }
        }

        /// <summary>
        /// This opens every entry of the global address list in turn, so its cost grows with the
        /// size of the list. For each entry it first compares the three emails of the entry's
        /// contact item, then the Exchange user's primary SMTP address. Quotes are not removed
        /// here, and the address is compared as passed, so both callers lowercase it first.
        /// </summary>
        private CalleeInfo FindContactInGAL(string email)
        {
            NameSpace outlookNamespace = null;
            AddressList globalAddressList = null;
            AddressEntries globalAddressEntries = null;
            try
            {
                outlookNamespace = OutlookApp.Session;
                globalAddressList = outlookNamespace.GetGlobalAddressList();
                globalAddressEntries = globalAddressList.AddressEntries;
                for (int i = 1; i <= globalAddressEntries.Count; i++)
                {
                    Microsoft.Office.Interop.Outlook.ExchangeUser exchUser = null;
                    AddressEntry entry = null;
                    ContactItem item = null;
                    try
                    {
                        entry = globalAddressEntries[i];
                        item = entry.GetContact();
                        if (item != null)
                        {
                            if ((((item.Email1Address ?? string.Empty).ToLower() == email) || ((item.Email2Address ?? string.Empty).ToLower() == email))
                                || (item.Email3Address ?? string.Empty).ToLower() == email)
                            {
                                return CalleeInfo.FromOutlookContact(item);
                            }
                        }
                        exchUser = entry.GetExchangeUser();
                        // A null PrimarySmtpAddress throws on ToLower, and the catch below skips
                        // to the next entry.
                        if (exchUser != null && exchUser.PrimarySmtpAddress.ToLower() == email)
                            return CalleeInfo.FromExchangeUser(exchUser);
                    }
                    catch
                    {
                        // continue to next
                    }
                    finally
                    {
                        ReleaseComObject(item);
                        ReleaseComObject(exchUser);
                        ReleaseComObject(entry);
                    }
                }
            }
            catch (Exception exc) { }
            finally
            {
                ReleaseComObject(globalAddressEntries);
                ReleaseComObject(globalAddressList);
                ReleaseComObject(outlookNamespace);
            }
            return null;
        }

        /// <summary>
        /// With two or more numbers, the CallDialog is shown modelessly and the method returns at
        /// once, leaving the choice to the dialog. With exactly one number, that number is dialed
        /// directly, and with none a message is shown. For example, with Phones.Count of 2,
        /// selectedPhoneNo stays empty and bShowedForm is true, so no message appears.
        /// </summary>
        private void BringUp_DialOutForm(CalleeInfo callee)
        {
            if (callee == null)
                return;

            try
            {
                // If the contact has more than one phone number, show the dialog form
                string selectedPhoneNo = string.Empty;
                bool bShowedForm = false;
                if (callee.Phones.Count > 1)
                {
                    bShowedForm = true;
                    UIElements.CallDialog dlg = new UIElements.CallDialog(callee)
                    {
                        StartPosition = FormStartPosition.CenterParent
                    };
                    dlg.Show();
                }
                else if (callee.Phones.Count == 1)
                {
                    // There's only one number, use it without showing the form
                    selectedPhoneNo = callee.Phones[0].PhoneNumberRaw;
                }

                if (!string.IsNullOrEmpty(selectedPhoneNo))
                {
                    // The raw number, not the formatted one, is passed to the dialer.
                    CalleeInfo.InitiateCall(selectedPhoneNo);
                }
                else
                {
                    if (!bShowedForm)
                        MessageBox.Show("No phone numbers listed");
                }
            }
            catch (Exception exc)// Fallback catch all
            {
                // to return
            }
        }

        /// <summary>
        /// Saves the document as RTF under the roaming application data folder, reads the file back
        /// and deletes it. Returns null if saving or reading throws; on a failed delete the bytes
        /// already read are still returned.
        /// </summary>
        private byte[] GetTempRtfFileBytes(Word.Document doc, string fileName, bool test = false)
        {
            byte[] result = null;
            // The file goes into the roaming application data folder under the name the caller
            // chose.
            object filePath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), fileName);
            object wdFormat = Word.WdSaveFormat.wdFormatRTF;
            object dummy = false;
            object missing = System.Reflection.Missing.Value;
            try
            {
                // The positional arguments are file name, format, lock comments, password and
                // add-to-recent-files, so false keeps the temporary file out of Word's recent
                // list.
                doc.SaveAs(ref filePath, ref wdFormat, ref missing, ref missing, ref dummy);
                // In test mode the document is closed without saving, so Word lets go of the file
                // before it is read.
                if (test)
                {
                    object doNotSave = Word.WdSaveOptions.wdDoNotSaveChanges;
                    doc.Close(ref doNotSave, ref missing, ref missing);
                }
                // FileShare.ReadWrite allows the open to succeed while Word still has the file it
                // saved open for writing.
                using (FileStream stream = File.Open((string)filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        string s = reader.ReadToEnd();
                        // The result is the text as StreamReader decoded it, re-encoded as UTF-8,
                        // not a raw copy of the file's bytes.
                        result = Encoding.UTF8.GetBytes(s);
                    }
                }
                // The using blocks have already closed the stream, so the delete is not blocked by
                // this reader.
                File.Delete((string)filePath);
            }
            catch (Exception exc)
            {
                // to return
            }

            return result;
        }

        /// <summary>
        /// An unprotected document returns true unchanged. Protection is removed with no password
        /// given, and a failure returns false, so ProcessRTFDoc leaves the document alone.
        /// </summary>
        private bool UnprotectDoc(Word.Document doc)
        {
            if (doc.ProtectionType != Word.WdProtectionType.wdNoProtection)
            {
                try
                {
                    object missingPwd = System.Reflection.Missing.Value;
                    doc.Unprotect(ref missingPwd);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Helpers
        /// <summary>
        /// A missing flags property, for which GetProperty throws a COMException, counts as neither
        /// flag; any other failure to read the flags counts as secure, so the item is not modified.
        /// </summary>
        private bool IsEncryptedOrSigned(MailItem item)
        {
            PropertyAccessor pa = null;
            try
            {
                pa = item.PropertyAccessor;
                long s = 0;
                try
                {
                    // A null property value reaches TryParse as null, which fails and leaves s at
                    // 0.
                    long.TryParse(pa.GetProperty(PR_SECURITY_FLAGS)?.ToString(), out s);
                }
                catch (COMException)
                {
                }
                long encrypted = s & PR_ENCRYPTED;
                long signed = s & PR_SIGNED;
                // For example, flags 3 give 1 and 2, so the item is treated as secure; flags 0
                // give false, and the body may be rewritten.
                return encrypted == PR_ENCRYPTED || signed == PR_SIGNED;
            }
            catch (Exception exc)
            {
                return true;
            }
            finally
            {
                ReleaseComObject(pa);
            }
        }

        /// <summary>
        /// This overload runs the same flag check for meeting items.
        /// </summary>
        private bool IsEncryptedOrSigned(MeetingItem item)
        {
            PropertyAccessor pa = null;
            try
            {
                pa = item.PropertyAccessor;
                long s = 0;
                try
                {
                    long.TryParse(pa.GetProperty(PR_SECURITY_FLAGS)?.ToString(), out s);
                }
                catch (COMException)
                {
                }
                long encrypted = s & PR_ENCRYPTED;
                long signed = s & PR_SIGNED;
                return encrypted == PR_ENCRYPTED || signed == PR_SIGNED;
            }
            catch (Exception exc)
            {
                return true;
            }
            finally
            {
                ReleaseComObject(pa);
            }
        }

        /// <summary>
        /// The first call finds no marker, adds it without adding it to the folder's fields, and
        /// returns false. Later calls find it and return true, as long as the item was saved in
        /// between. A failure also returns true, so the item is left unchanged.
        /// </summary>
        private bool CheckProcessed(MailItem item)
        {
            UserProperties ups = null;
            UserProperty up = null;
            try
            {
                ups = item.UserProperties;
                up = ups.Find(PROP_MailItemProcessed);
                if (up != null)
                    return true;
                up = ups.Add(PROP_MailItemProcessed, OlUserPropertyType.olText, false);
                return false;
            }
            catch (Exception exc)
            {
                return true;
            }
            finally
            {
                ReleaseComObject(up);
                ReleaseComObject(ups);
            }
        }

        /// <summary>
        /// This overload runs the same marker check and add for meeting items.
        /// </summary>
        private bool CheckProcessed(MeetingItem item)
        {
            UserProperties ups = null;
            UserProperty up = null;
            try
            {
                ups = item.UserProperties;
                up = ups.Find(PROP_MailItemProcessed);
                if (up != null)
                    return true;
                up = ups.Add(PROP_MailItemProcessed, OlUserPropertyType.olText, false);
                return false;
            }
            catch (Exception exc)
            {
                return true;
            }
            finally
            {
                ReleaseComObject(up);
                ReleaseComObject(ups);
            }
        }

        /// <summary>
        /// Null is ignored, and exceptions are swallowed, such as the ArgumentException that
        /// Marshal.ReleaseComObject throws for an object that is not a COM object. Callers release
        /// objects in roughly the reverse order they obtained them.
        /// </summary>
        private void ReleaseComObject(object obj)
        {
            if (obj == null)
                return;

            try
            {
                Marshal.ReleaseComObject(obj);
            }
            catch (Exception exc)
            {
                // do not care
            }
        }
        #endregion
    }
}
