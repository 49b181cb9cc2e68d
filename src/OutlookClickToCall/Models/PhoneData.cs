/*
 * Holds one phone entry for display: its label, the number as entered, a call icon, and a
 * formatted form that is computed on each read.
 */
using System.Drawing;

namespace OutlookClickToCall.Models
{
    public class PhoneData
    {

        #region Private Fields

        private Bitmap _callIcon = Properties.Resources.call;
        #endregion Private Fields

        #region Properties
        public Bitmap CallIcon
        {
            get
            {
                return _callIcon;
            }
        }

        public string Description { get; set; }
        public string PhoneNumberRaw { get; set; }

        public string FormattedPhoneNumber
        {
            get
            {
                // Empty and null numbers return early here, since FormatPhone needs a non-null
                // string.
                if (string.IsNullOrEmpty(PhoneNumberRaw))
                {
                    return string.Empty;
                }

                return Utils.FormatPhone(PhoneNumberRaw);
            }
        }

        #endregion Properties

    }
}
