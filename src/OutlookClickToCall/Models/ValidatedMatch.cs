/*
 * Records one phone number found in text: the raw match, its E.164 form, and its start position
 * and length in the scanned string.
 */
using System;

namespace OutlookClickToCall.Models
{
    public class ValidatedMatch
    {
        public ValidatedMatch(string rawValue, string formattedValue, int index, int length)
        {
            RawValue = rawValue;
            FormattedValue = formattedValue;
            Index = index;
            Length = length;
        }

        public string RawValue { get; set; }
        public string FormattedValue { get; set; }
        public int Index { get; set; }
        public int Length { get; set; }
    }
}
