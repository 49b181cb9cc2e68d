/*
 * Runs the add-in end to end inside OutlookHost and checks what each user action leaves behind.
 * Each test registers the add-in assembly, writes Store to a temp file and builds a host on it. It
 * then selects items or clicks on cards and contacts. The asserts check item bodies, the Saved
 * flag, the processed marker, and the labels and buttons of the call dialog. Parallel runs are
 * turned off for the assembly, so the tests never share the registration,
 * AddinModule.CurrentInstance or Application.OpenForms at the same moment.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
using Microsoft.Office.Interop.Outlook;
using OutlookClickToCall.UIElements;
using OutlookStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OutlookClickToCall.Tests
{
    /// <summary>
    /// Each job through the stand-in host: the add-in registered, loaded from its registration and
    /// driven as Outlook drives it.
    /// </summary>
    public class HostJobTests
    {
        /// <summary>
        /// Sections are reached by folder and position, counting from 1. Inbox holds HTML mail at
        /// 1, rich-text mail at 2, a meeting at 3, HTML mail with SecurityFlags set at 4 and
        /// password-protected rich text at 5. Sent Items holds one HTML mail, contacts sit in
        /// Contacts and Contacts/Team, and the GAL holds an Exchange user with an ID and a contact
        /// with an entry ID.
        /// </summary>
        private const string Store = @"
[MailItem Inbox]
BodyFormat=olFormatHTML
HTMLBody=<html><body><p>Call (201) 555-0123 today.</p></body></html>
[MailItem Inbox]
BodyFormat=olFormatRichText
RTFBody={\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0 US (201) 555-0123,\par UK +44 20 7946 0958!\par}
[MeetingItem Inbox]
RTFBody={\rtf1\ansi Dial +1 201 555 0199 now\par}
[MailItem Inbox]
BodyFormat=olFormatHTML
SecurityFlags=2
HTMLBody=<p>Signed (201) 555-0123</p>
[MailItem Inbox]
BodyFormat=olFormatRichText
Protection=wdAllowOnlyReading
Password=secret
RTFBody={\rtf1\ansi Locked (201) 555-0123\par}
[MailItem Sent Items]
BodyFormat=olFormatHTML
HTMLBody=<p>Sent (201) 555-0123</p>
[ContactItem Contacts]
FirstName=Sam
LastName=Several
Email1Address=sam@example.com
BusinessTelephoneNumber=(201) 555-0122
MobileTelephoneNumber=+44 7700 900123
[ContactItem Contacts/Team]
FirstName=Tia
LastName=Team
Email2Address=Tia@Example.com
BusinessTelephoneNumber=(201) 555-0144
HomeTelephoneNumber=0044 20 7946 0999
[ExchangeUser GAL]
ID=EX-1
FirstName=Eve
LastName=Exchange
PrimarySmtpAddress=eve@corp.example.com
BusinessTelephoneNumber=(201) 555-0133
MobileTelephoneNumber=(201) 555-0134
[ContactItem GAL]
EntryID=GC-1
FirstName=Gus
LastName=Gal
Email1Address=gus@example.org
BusinessTelephoneNumber=(201) 555-0155
MobileTelephoneNumber=(201) 555-0166
";

        /// <summary>
        /// Path of the built add-in assembly, which OutlookHost.Register takes both to add the
        /// registration and to remove it.
        /// </summary>
        private static readonly string AddinFile = typeof(AddinModule).Assembly.Location;

        /// <summary>
        /// Registers the add-in first, so the host built afterwards finds and loads it; each call
        /// writes its own copy of Store, so edits made in one test never reach another.
        /// </summary>
        private static OutlookHost Start()
        {
            OutlookHost.Register(AddinFile, true);
            string file = Path.GetTempFileName();
            File.WriteAllText(file, Store);
            return new OutlookHost(file, 16);
        }

        private static MailItem Mail(OutlookHost host, string folder, int n)
        {
            // Reads Items[n] with n as given; the tests pass 1 for the first item in a folder.
            return (MailItem)Item(host, folder, n);
        }

        private static OutlookItem Item(OutlookHost host, string folder, int n)
        {
            return (OutlookItem)host.Folder(folder).Items[n];
        }

        private static string Rtf(OutlookItem item)
        {
            // RTFBody comes back as bytes; decoding them as UTF-8 lets the tests compare the RTF
            // as a string, which holds for the ASCII-only RTF in Store.
            return Encoding.UTF8.GetString((byte[])item.RTFBody);
        }

        private static bool Processed(OutlookItem item)
        {
            // An item counts as processed once the add-in has added the user property named by
            // PROP_MailItemProcessed; a null from Find means it was never marked.
            return item.UserProperties.Find(AddinModule.PROP_MailItemProcessed) != null;
        }

        /// <summary>
        /// The one call dialog that a click opened: the callee's name and the text of each number button.
        /// </summary>
        private static string[] TakeDialog()
        {
            // Single throws if no dialog or more than one is open, so each click must be followed
            // by closing its dialog, which this method does, before the next click.
            CallDialog dialog = Application.OpenForms.OfType<CallDialog>().Single();
            // Labels come first and the buttons follow in panel order, so the array reads as the
            // callee's name and then one "Type: number" entry per phone.
            string[] shown = dialog.Controls.OfType<Label>().Select(l => l.Text)
                .Concat(dialog.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Select(b => b.Text)).ToArray();
            dialog.Close();
            return shown;
        }

        [Fact]
        public void RegisterLoadsTheModuleAndUnregisterRemovesIt()
        {
            OutlookHost host = Start();
            // Exactly one module must load, bound to the host's Application and set as the static
            // current instance.
            AddinModule module = Assert.IsType<AddinModule>(Assert.Single(host.Modules));
            Assert.Same(host.Application, module.OutlookApp);
            Assert.Same(module, AddinModule.CurrentInstance);

            // After unregistering, a host built on an empty temp file loads no modules, so loading
            // depends only on the registration.
            OutlookHost.Register(AddinFile, false);
            Assert.Empty(new OutlookHost(Path.GetTempFileName(), 16).Modules);
        }

        [Fact]
        public void HtmlMailInInboxIsLinkedSavedMarkedAndNotProcessedAgain()
        {
            OutlookHost host = Start();
            MailItem mail = Mail(host, "Inbox", 1);
            host.Select("Inbox", 1);

            // The spaces around the number move inside the anchor, and the ten US digits gain +1
            // in the href.
            Assert.Contains("Call<a id='votel8x8' href='votel://+12015550123' target='_blank'> (201) 555-0123 </a>today.", mail.HTMLBody);
            Assert.True(mail.Saved);
            Assert.True(Processed(mail));

            // Puts the body back to unlinked text and selects it again, this time in the Single
            // view; the processed marker stops a second pass, so the body stays as set.
            mail.HTMLBody = "<p>(201) 555-0123</p>";
            host.Select("Inbox", 1, "Single");
            Assert.Equal("<p>(201) 555-0123</p>", mail.HTMLBody);
        }

        [Fact]
        public void SignedMailOtherFolderAndOtherViewAreLeftAlone()
        {
            OutlookHost host = Start();
            // Inbox 4 has SecurityFlags set, Sent Items is not the Inbox, and Inbox 1 is selected
            // in the Preview view; none of the three may be changed, saved or marked.
            host.Select("Inbox", 4);
            host.Select("Sent Items", 1);
            host.Select("Inbox", 1, "Preview");

            foreach (MailItem mail in new[] { Mail(host, "Inbox", 4), Mail(host, "Sent Items", 1), Mail(host, "Inbox", 1) })
            {
                Assert.False(mail.Saved);
                Assert.False(Processed(mail));
                Assert.DoesNotContain("votel", mail.HTMLBody);
            }
        }

        [Fact]
        public void RichTextMailGetsHyperlinkFieldsAndKeepsItsText()
        {
            OutlookHost host = Start();
            MailItem mail = Mail(host, "Inbox", 2);
            host.Select("Inbox", 2);

            // On the rich-text path the font table is dropped and \deff0 added. Each number
            // becomes a HYPERLINK field whose result keeps the original text, and the UK number's
            // link becomes +442079460958.
            Assert.Equal(@"{\rtf1\ansi\deff0 US{\field{\*\fldinst HYPERLINK ""votel://+12015550123""}{\fldrslt  (201) 555-0123}},\par UK "
                + @"{\field{\*\fldinst HYPERLINK ""votel://+442079460958""}{\fldrslt +44 20 7946 0958}}!\par }", Rtf(mail));
            Assert.True(mail.Saved);
            Assert.True(Processed(mail));
        }

        [Fact]
        public void MeetingItemGoesThroughTheRichTextPath()
        {
            OutlookHost host = Start();
            OutlookItem meeting = Item(host, "Inbox", 3);
            host.Select("Inbox", 3);

            Assert.Equal(@"{\rtf1\ansi\deff0 Dial {\field{\*\fldinst HYPERLINK ""votel://+12015550199""}{\fldrslt +1 201 555 0199 }}now\par }", Rtf(meeting));
            Assert.True(Processed(meeting));
        }

        [Fact]
        public void PasswordProtectedBodyIsKeptButMarked()
        {
            OutlookHost host = Start();
            OutlookItem locked = Item(host, "Inbox", 5);
            // The body is read before the select, so it can be compared afterwards: the protected
            // text must stay the same, while the item is still saved and marked.
            string before = Rtf(locked);
            host.Select("Inbox", 5);

            Assert.Equal(before, Rtf(locked));
            Assert.True(locked.Saved);
            Assert.True(Processed(locked));
        }

        [Fact]
        public void ContactCardFoundInAContactsSubfolderOpensTheCallDialog()
        {
            OutlookHost host = Start();
            host.ClickOnCard("tia@example.com");

            Assert.Equal(new[] { "Tia Team", "Business: +1 201-555-0144", "Home: +44 20 7946 0999" }, TakeDialog());
        }

        [Fact]
        public void ContactCardFoundOnlyInTheAddressListAsContactOrExchangeUser()
        {
            OutlookHost host = Start();
            // Neither identifier is in Contacts, so both must be found in the GAL: the contact by
            // its email address and the Exchange user by its ID.
            host.ClickOnCard("gus@example.org");
            Assert.Equal(new[] { "Gus Gal", "Business: +1 201-555-0155", "Mobile: +1 201-555-0166" }, TakeDialog());

            host.ClickOnCard("EX-1");
            Assert.Equal(new[] { "Eve Exchange", "Business: +1 201-555-0133", "Mobile: +1 201-555-0134" }, TakeDialog());
        }

        [Fact]
        public void SelectedContactOpensTheCallDialog()
        {
            OutlookHost host = Start();
            // Picks the first item in Contacts; the US business number gets +1 and dashes, while
            // the UK mobile keeps its own grouping.
            host.ClickOnContact(1);

            Assert.Equal(new[] { "Sam Several", "Business: +1 201-555-0122", "Mobile: +44 7700 900123" }, TakeDialog());
        }

        [Fact]
        public void PickingANumberClosesTheCallDialog()
        {
            OutlookHost host = Start();
            host.ClickOnContact(1);
            CallDialog dialog = Application.OpenForms.OfType<CallDialog>().Single();

            // Clicking any number button must close and dispose the dialog, leaving no CallDialog
            // in OpenForms.
            dialog.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().First().PerformClick();

            Assert.True(dialog.IsDisposed);
            Assert.Empty(Application.OpenForms.OfType<CallDialog>());
        }
    }
}
