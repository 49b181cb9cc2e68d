/*
 * Finds phone numbers in text and HTML, turns them into votel: links, and formats numbers for
 * display. ProcessHTMLBody walks the parsed HTML and rewrites text under allowed tags through
 * ParseText. ParseText finds candidates with a regular expression, drops IP addresses and
 * date-like strings, and keeps numbers that libphonenumber accepts as valid in one of four
 * regions. FormatPhone and the digit helpers serve the contact model's phone list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Outlook;
using PhoneNumbers;
using OutlookClickToCall.Models;
using HtmlAgilityPack;
using System.Net;
using Newtonsoft.Json;

namespace OutlookClickToCall
{
    public static class Utils
    {
        /// <summary>
        /// Only country_code is read from the JSON reply. The property keeps the JSON field name so
        /// Json.NET maps it without attributes.
        /// </summary>
        private class GeoIPResponse
        {
            public string country_code { get; set; }
        }

        #region Methods

        /// <summary>
        /// TryFormatPhoneNumber tries these regions in this order, and the first region where a
        /// number parses and is valid decides its E.164 form.
        /// </summary>
        private static string[] _countryCodes = new string[] { "US", "CA", "GB", "AU" };
        /// <summary>
        /// Using regexPattern before its declaration works because a const is fixed at compile
        /// time, not set during field initialization.
        /// </summary>
        private static Regex regex = new Regex(regexPattern, RegexOptions.Compiled);
        public static readonly Regex regexUS10DigitsPhoneNumber = new Regex(@"^(\([0-9]{3}\)|[0-9]{3}[ ]*-)[ ]*[0-9]{3}[ ]*-[ ]*[0-9]{4}$");
        /// <summary>
        /// A candidate is an optional plus followed by seven or more digits, separators or
        /// bracketed digit groups. Because separators count toward the seven, a match can start or
        /// end with spaces and can catch dates, times or IP addresses, which isPhoneValid filters
        /// out.
        /// </summary>
        private const string regexPattern = @"\+?((\d|(\/|:|\.|-| |\(\d+\)|\[\d+\]))){7,}";
        /// <summary>
        /// The id lets NavigateDOMRecursively skip text already inside an injected link, so a
        /// second pass does not nest links. {0} is the E.164 number and {1} is the text as written.
        /// </summary>
        private const string votelHTMLInjectorTemplate = "<a id='votel8x8' href='votel://{0}' target='_blank'>{1}</a>";
        private const string geoIpUrl = "https://freegeoip.net/json/";

        public static string ProcessHTMLBody(string html)
        {
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(html);
            NavigateDOMRecursively(doc.DocumentNode);

            return doc.DocumentNode.OuterHtml;
        }

        public static string ParseText(string text, out List<ValidatedMatch> validatedMatches)
        {
            validatedMatches = new List<ValidatedMatch>();
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var matches = regex.Matches(text);
            string result = string.Empty;

            if (matches != null && matches.Count > 0)
            {
                int currentIndex = 0;

                foreach (Match match in matches)
                {
                    string formattedPhoneNo;
                    // A rejected match is not copied here. currentIndex stays put, so the next
                    // copy brings its text over unchanged.
                    if (isPhoneValid(match.Value) && TryFormatPhoneNumber(match.Value, out formattedPhoneNo))
                    {
                        validatedMatches.Add(new ValidatedMatch(match.Value, formattedPhoneNo, match.Index, match.Length));

                        result += text.Substring(currentIndex, match.Index - currentIndex);
                        result += string.Format(votelHTMLInjectorTemplate, formattedPhoneNo, match.Value);
                        currentIndex = match.Index + match.Length;
                    }
                }

                // Appends everything after the last kept match.
                result += text.Substring(currentIndex, text.Length - currentIndex);
            }
            else
            {
                result = text;
            }

            return result;
        }

        // Format a phone number using international standard
        public static string FormatPhone(string phoneNo)
        {
            PhoneNumberUtil phoneNumberUtil = PhoneNumberUtil.GetInstance();
            try
            {
                // For example, "555-123-4567" becomes "1555-123-4567" and is parsed as
                // "+1555-123-4567", with country code 1.
                if (regexUS10DigitsPhoneNumber.IsMatch(phoneNo))
                    phoneNo = "1" + phoneNo;
                // A leading 00 is the international dialling prefix, so "0044..." is parsed as
                // "+44...".
                if (phoneNo.StartsWith("00"))
                    phoneNo = phoneNo.Substring(2, phoneNo.Length - 2);

                PhoneNumber phoneNumberObj = phoneNumberUtil.Parse("+" + phoneNo, "");
                return phoneNumberUtil.Format(phoneNumberObj, PhoneNumberFormat.INTERNATIONAL);
            }
            catch (NumberParseException e)
            {
                // If parsing fails, a string of four or more characters is split after its first
                // and fourth characters, so "1234567" gives "+1 234 567". Shorter strings are
                // returned unchanged.
                if (phoneNo.Length < 4)
                    return phoneNo;
                return string.Format("+{0} {1} {2}", phoneNo.Substring(0, 1), phoneNo.Substring(1, 3), phoneNo.Substring(4, phoneNo.Length - 4));
            }

        }
        public static string RemoveNonNumericCharacters(string sFormatPhoneNo)
        {
            // Null and all-digit strings come back unchanged. Anything else is rebuilt from its
            // digits alone, so "" returns "".
            if (sFormatPhoneNo != null && !IsIntegerNumber(sFormatPhoneNo))
            {
                string sTempValue = "";
                for (int i = 0; i < sFormatPhoneNo.Length; i++)
                {

                    string sChar = sFormatPhoneNo[i].ToString();
                    if (IsIntegerNumber(sChar))
                    {
                        sTempValue = sTempValue + sChar;
                    }
                }
                return sTempValue;
            }
            else
            {
                return sFormatPhoneNo;
            }
        }
        public static bool IsIntegerNumber(string p_string)
        {
            if (p_string == null || p_string.Length == 0) return false;
            return Regex.IsMatch(p_string, "^\\d+$");
        }
        #endregion Methods

        #region Private Methods
        private static string GetCountryCodeFromIP()
        {
            var request = (HttpWebRequest)WebRequest.Create(geoIpUrl);
            request.Method = "GET";
            request.KeepAlive = false;
            // The timeout is in milliseconds. Any failure, including a timeout, bad JSON or a null
            // reply, yields "US".
            request.Timeout = 2000;

            try
            {
                var response = (HttpWebResponse)request.GetResponse();
                var responseContent = GetResponseBodyAsString(response);
                var geoIpResponse = JsonConvert.DeserializeObject<GeoIPResponse>(responseContent);
                return geoIpResponse.country_code;
            }
            catch
            {
                return "US";
            }
        }

        private static string GetResponseBodyAsString(HttpWebResponse response)
        {
            string responseString = string.Empty;
            using (Stream dataStream = response.GetResponseStream())
            {
                StreamReader reader = new StreamReader(dataStream, Encoding.UTF8);
                responseString = reader.ReadToEnd();
            }

            return responseString;
        }

        private static void NavigateDOMRecursively(HtmlNode node)
        {

            // Only text whose parent tag is allowed and is not an injected votel8x8 link gets
            // rewritten. Other nodes are searched for such text through their children.
            if (node.NodeType == HtmlNodeType.Text && ALLOWED_TAGS.Contains(node.ParentNode.Name) && node.ParentNode.Id != "votel8x8")
            {
                List<ValidatedMatch> validatedMatches;
                string inner = ParseText(node.InnerHtml ,out validatedMatches);
                node.InnerHtml = inner;
            }
            else
            {
                if (node.HasChildNodes)
                {
                    foreach (HtmlNode childNode in node.ChildNodes)
                    {
                        NavigateDOMRecursively(childNode);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true with the E.164 form for the first region in _countryCodes where the number
        /// parses and is valid. When it returns false, ignore the out value, because it may hold a
        /// rejected attempt.
        /// </summary>
        private static bool TryFormatPhoneNumber(string phoneNo, out string formattedPhoneNo)
        {
            PhoneNumberUtil phoneNumberUtil = PhoneNumberUtil.GetInstance();
            formattedPhoneNo = string.Empty;

            //try to format under different language/country codes until hitting the match
            foreach (string countryCode in _countryCodes)
            {
                try
                {
                    PhoneNumber phoneNumberObj = phoneNumberUtil.ParseAndKeepRawInput(phoneNo, countryCode);
                    formattedPhoneNo = phoneNumberUtil.Format(phoneNumberObj, PhoneNumberFormat.E164);
                    if (!string.IsNullOrEmpty(formattedPhoneNo) && phoneNumberUtil.IsValidNumber(phoneNumberObj))
                    {
                        return true;
                    }
                }
                catch
                {

                }
            }

            return false;
        }     

        /// <summary>
        /// Rejects dotted-quad IP addresses and anything DateTime.TryParse accepts under the
        /// current culture. Every other string passes.
        /// </summary>
        private static bool isPhoneValid(string s)
        {
            if (isIPAddress(s))
            {
                return false;
            }

            DateTime time;
            if (DateTime.TryParse(s, out time))
            {
                return false;
            }

            return true;
        }

        private static bool isIPAddress(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            string[] split = s.Split('.');

            if (split.Length != 4)
            {
                return false;
            }

            foreach (string str in split)
            {
                int value;
                if (!int.TryParse(str, out value))
                {
                    return false;
                }

                if (value < 0 || value > 255)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Private Methods
    }
}
