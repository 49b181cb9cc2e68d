/*
 * Holds the upper-case names of HTML elements whose direct text may be scanned for phone numbers,
 * and checks a tag name against them.
 */
using System;
using System.Linq;

namespace OutlookClickToCall.Models
{
    public static class ALLOWED_TAGS
    {
        private static string[] _allowedTags =
             { "BODY", "A", "BLOCKQUOTE", "TBODY", "DIV", "SPAN", "H1","H2","H3","H4","H5","H6","ADDRESS","EM","STRONG","DFN","CODE","SAMP","KBD","VAR", "CITE", "Q", "SUB", "SUP", "P", "PRE", "INS", "DEL", "LI", "DT", "DD", "CAPTION", "TH", "TD", "TT", "I", "B", "BIG", "SMALL","FIELDSET","LEGEND","NOBR", "FONT" };

        public static bool Contains(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            // Upper-casing makes the check case-insensitive, so "div" and "DIV" both pass.
            return _allowedTags.Contains(s.ToUpper());
        }     
    }
}
