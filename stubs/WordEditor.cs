// Stand-in for Outlook's Word editor, the document behind Inspector.WordEditor: it implements the
// add-in's Word type imports (src/Microsoft/Office/Interop/Word) over the plain text of an item's
// RTF body, finds text, links ranges and saves RTF with each link as a HYPERLINK field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Word;

namespace Microsoft.Office.Interop.Outlook
{
    public class WordEditor : Document
    {
        private static readonly Regex control = new Regex(@"\\(?:([a-z]+)(-?\d+)? ?|'([0-9a-fA-F]{2})|(.))", RegexOptions.Singleline);
        private static readonly string[] skippedGroups = { "fonttbl", "colortbl", "stylesheet", "info", "pict" };

        private readonly string password;
        private readonly WordHyperlinks hyperlinks = new WordHyperlinks();

        internal readonly string Text;

        internal WordEditor(OutlookItem item)
        {
            Text = ReadRtfText(Encoding.UTF8.GetString(item.RTFBody as byte[] ?? new byte[0]));
            ProtectionType = item.Protection;
            password = item.Password;
        }

        public Range Content { get { return new WordRange(this, 0, Text.Length); } }
        public bool HasPassword { get { return !string.IsNullOrEmpty(password); } }
        public Hyperlinks Hyperlinks { get { return hyperlinks; } }
        public WdProtectionType ProtectionType { get; private set; }

        /// <summary>
        /// The document lives in memory only, so closing it holds nothing to let go.
        /// </summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
        }

        public void Unprotect(ref object Password)
        {
            if (HasPassword && !Equals(Password, password))
                throw new COMException("The password is incorrect.");
            ProtectionType = WdProtectionType.wdNoProtection;
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles)
        {
            // Only FileName and FileFormat are used here, whereas Word also applies Password,
            // LockComments and AddToRecentFiles when it saves.
            if (!Equals(FileFormat, WdSaveFormat.wdFormatRTF))
                throw new NotSupportedException("The Word editor stand-in saves RTF only.");
            var rtf = new StringBuilder(@"{\rtf1\ansi\deff0 ");
            int position = 0;
            foreach (WordHyperlink link in hyperlinks.List.OrderBy(l => l.Start))
            {
                AppendRtfText(rtf, Text.Substring(position, link.Start - position));
                rtf.Append($"{{\\field{{\\*\\fldinst HYPERLINK \"{link.Address}\"}}{{\\fldrslt ");
                AppendRtfText(rtf, Text.Substring(link.Start, link.End - link.Start));
                rtf.Append("}}");
                position = link.End;
            }
            AppendRtfText(rtf, Text.Substring(position));
            rtf.Append('}');
            Directory.CreateDirectory(Path.GetDirectoryName((string)FileName));
            File.WriteAllText((string)FileName, rtf.ToString(), Encoding.ASCII);
        }

        /// <summary>
        /// The text of an RTF body as Word gives it: paragraphs end in '\r'; font, colour and style
        /// tables and other ignorable groups are left out.
        /// </summary>
        private static string ReadRtfText(string rtf)
        {
            var text = new StringBuilder();
            var outerSkipping = new Stack<bool>();
            bool skipping = false;
            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                if (c == '{')
                    outerSkipping.Push(skipping);
                else if (c == '}')
                    skipping = outerSkipping.Count > 0 && outerSkipping.Pop();
                else if (c == '\\')
                {
                    Match m = control.Match(rtf, i);
                    i += m.Length - 1;
                    string word = m.Groups[1].Value;
                    string symbol = m.Groups[4].Value;
                    if (skippedGroups.Contains(word) || symbol == "*")
                        skipping = true;
                    else if (skipping)
                        continue;
                    else if (word == "par" || word == "line" || symbol == "\n" || symbol == "\r")
                        text.Append('\r');
                    else if (word == "tab")
                        text.Append('\t');
                    else if (word == "u")
                        text.Append((char)(ushort)short.Parse(m.Groups[2].Value));
                    else if (m.Groups[3].Success)
                        text.Append((char)Convert.ToByte(m.Groups[3].Value, 16));
                    else if (symbol.Length > 0 && "\\{}".Contains(symbol))
                        text.Append(symbol);
                    // \u is followed by the character to show where Unicode is not read.
                    if (word == "u" && i + 1 < rtf.Length && rtf[i + 1] == '?')
                        i++;
                }
                else if (!skipping && c != '\r' && c != '\n')
                    text.Append(c);
            }
            return text.ToString();
        }

        private static void AppendRtfText(StringBuilder rtf, string text)
        {
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}')
                    rtf.Append('\\').Append(c);
                else if (c == '\r')
                    rtf.Append("\\par ");
                else if (c == '\t')
                    rtf.Append("\\tab ");
                else if (c > 127)
                    rtf.Append($"\\u{(short)c}?");
                else
                    rtf.Append(c);
            }
        }
    }

    internal class WordRange : Range
    {
        private readonly WordEditor document;

        internal WordRange(WordEditor document, int start, int end)
        {
            this.document = document;
            Start = start;
            End = end;
        }

        internal int Start { get; set; }
        internal int End { get; set; }

        public string Text { get { return document.Text.Substring(Start, End - Start); } }
        public Find Find { get { return new WordFind(this, document); } }
    }

    internal class WordFind : Find
    {
        private readonly WordRange range;
        private readonly WordEditor document;

        internal WordFind(WordRange range, WordEditor document)
        {
            this.range = range;
            this.document = document;
        }

        /// <summary>
        /// Finds the text within the range and, when found, moves the range onto it.
        /// </summary>
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards, ref object MatchSoundsLike,
            ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format, ref object ReplaceWith, ref object Replace,
            ref object MatchKashida, ref object MatchDiacritics, ref object MatchAlefHamza, ref object MatchControl)
        {
            string find = (string)FindText;
            // FindText is the only option used. The search is ordinal, so it is case-sensitive,
            // and it runs forward within the range without replacing anything. Word's Find honours
            // MatchCase, MatchWholeWord, MatchWildcards, Wrap and Replace.
            int found = document.Text.IndexOf(find, range.Start, range.End - range.Start, StringComparison.Ordinal);
            if (found < 0)
                return false;
            range.Start = found;
            range.End = found + find.Length;
            return true;
        }
    }

    internal class WordHyperlinks : Hyperlinks
    {
        internal readonly List<WordHyperlink> List = new List<WordHyperlink>();

        public int Count { get { return List.Count; } }
        public Hyperlink this[object Index] { get { return List[(int)Index - 1]; } }

        public IEnumerator GetEnumerator()
        {
            return List.GetEnumerator();
        }

        /// <summary>
        /// Links the anchor's text; a link that overlaps it is replaced.
        /// </summary>
        public Hyperlink Add(object Anchor, ref object Address, ref object SubAddress, ref object ScreenTip, ref object TextToDisplay, ref object Target)
        {
            var anchor = (WordRange)Anchor;
            // SubAddress, ScreenTip, TextToDisplay and Target are ignored, so the anchor's text
            // stays as it is. Word shows TextToDisplay in place of the anchor's text when it is
            // given.
            var link = new WordHyperlink(this, anchor.Start, anchor.End) { Address = (string)Address };
            List.RemoveAll(l => l.Start < anchor.End && anchor.Start < l.End);
            List.Add(link);
            return link;
        }
    }

    internal class WordHyperlink : Hyperlink
    {
        private readonly WordHyperlinks hyperlinks;

        internal WordHyperlink(WordHyperlinks hyperlinks, int start, int end)
        {
            this.hyperlinks = hyperlinks;
            Start = start;
            End = end;
        }

        internal int Start { get; }
        internal int End { get; }

        public string Address { get; set; }

        public void Delete()
        {
            hyperlinks.List.Remove(this);
        }
    }
}
