/*
 * Checks the add-in's text rules directly, without a host: finding and linking numbers in plain
 * text and HTML, formatting numbers for display, and dropping phone values that have no digits.
 */
using System.Collections.Generic;
using OutlookClickToCall.Models;
using Xunit;

namespace OutlookClickToCall.Tests
{
    public class RuleTests
    {
        [Fact]
        public void ParseTextLinksValidNumbersAndLeavesDatesAndAddresses()
        {
            List<ValidatedMatch> matches;
            string result = Utils.ParseText("US +1 201 555 0123 then UK +44 20 7946 0958", out matches);

            // The space after the US number is pulled into its link, and matches holds each number
            // in E.164 form, in text order.
            Assert.Equal("US <a id='votel8x8' href='votel://+12015550123' target='_blank'>+1 201 555 0123 </a>then UK "
                + "<a id='votel8x8' href='votel://+442079460958' target='_blank'>+44 20 7946 0958</a>", result);
            Assert.Equal(new[] { "+12015550123", "+442079460958" }, matches.ConvertAll(m => m.FormattedValue));

            // A date and an IPv4 address both contain digit runs but must not be linked; the text
            // comes back unchanged with no matches.
            const string plain = "due 2024-05-06 from 192.168.10.20";
            Assert.Equal(plain, Utils.ParseText(plain, out matches));
            Assert.Empty(matches);
        }

        [Fact]
        public void ProcessHTMLBodySkipsOwnLinksAndTagsNotAllowed()
        {
            const string linked = "<p><a id='votel8x8' href='votel://+12015550123'>+1 201 555 0123</a></p>";
            const string script = "<script>var n = '+1 201 555 0123';</script>";

            // A number already inside an add-in link and one inside a script element pass through
            // unchanged, while the same number inside a div is linked.
            Assert.Equal(linked + script, Utils.ProcessHTMLBody(linked + script));
            Assert.Contains("votel://+12015550123", Utils.ProcessHTMLBody("<div>+1 201 555 0123</div>"));
        }

        [Fact]
        public void FormatPhoneHandlesUSTenDigitsDoubleZeroAndUnparsableInput()
        {
            // Ten digits gain +1 and US dashes, and a 00 prefix becomes +; input that does not
            // parse as a number still comes back with a plus sign and digit groups.
            Assert.Equal("+1 201-555-0123", Utils.FormatPhone("(201) 555-0123"));
            Assert.Equal("+44 20 7946 0958", Utils.FormatPhone("00442079460958"));
            Assert.Equal("+9 999 99", Utils.FormatPhone("999999"));
        }

        [Fact]
        public void AddPhoneDropsValuesWithoutDigits()
        {
            var callee = new CalleeInfo();
            // "n/a" has no digits, so only the mobile entry is kept, with its raw text as given.
            callee.AddPhone("Business", "n/a");
            callee.AddPhone("Mobile", "+44 7700 900123");

            Assert.Equal("+44 7700 900123", Assert.Single(callee.Phones).PhoneNumberRaw);
        }
    }
}
