/*
 * Builds the display model for someone the user can call: a name, an optional profile picture and
 * a list of phone numbers. It is filled from either an Outlook contact or an Exchange user. Both
 * factory methods create an empty instance, then pass each non-empty number field through
 * AddPhone, which drops entries without digits, so Phones keeps the order in which the fields are
 * checked. A contact's picture is copied out of its attachment through a temporary file.
 * InitiateCall hands a number to whatever program handles votel: links.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace OutlookClickToCall.Models
{
    public class CalleeInfo
    {
        #region Properties
        /// <summary>
        /// The image comes from the resource field below, which each instance reads from
        /// Properties.Resources when it is constructed.
        /// </summary>
        public Image EightByEightLogo { get { return _eightByEightLogo; } private set { _eightByEightLogo = value; } }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Image ProfilePic { get; set; }

        #endregion Properties

        #region Private Fields
        private Image _eightByEightLogo = Properties.Resources.eight_by_eight_logo;
        #endregion Private Fields

        #region Properties
        public string FullName
        {
            get
            {
                // A null part becomes empty text, so a missing FirstName gives a result that
                // starts with a space.
                return string.Format("{0} {1}", FirstName, LastName);
            }
        }

        public List<PhoneData> Phones { get; set; }
        #endregion Properties


        #region Construction
        public CalleeInfo()
        {
            // Phones starts empty rather than null, so AddPhone and the factory methods can add
            // entries without a null check.
            Phones = new List<PhoneData>();
        }
        #endregion Construction
        #region Methods
        public void AddPhone(string type, string number)
        {
            // A number is kept only if it contains at least one digit. Stripping "(555) 123-4567"
            // leaves "5551234567", which passes, while "n/a" leaves an empty string and is
            // dropped. The raw text is stored, not the stripped digits.
            if (!Utils.IsIntegerNumber(Utils.RemoveNonNumericCharacters(number)))
            {
                return;
            }
            this.Phones.Add(new PhoneData()
            {
                Description = type,
                PhoneNumberRaw = number
            });
        }
        #endregion Methods

        #region Static Methods
        public static CalleeInfo FromOutlookContact(ContactItem contact)
        {
            var calleeInfo = new CalleeInfo()
            {
                FirstName = contact.FirstName,
                LastName = contact.LastName,
            };

            // Without a picture, ProfilePic stays null.
            if (contact.HasPicture)
            {
                AddOutlookProfilePicture(contact, calleeInfo);
            }

            // Empty fields are skipped here, and AddPhone also rejects values that have no digits.
            // The order of these checks becomes the order of Phones.
            if (!string.IsNullOrEmpty(contact.AssistantTelephoneNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Assistant, contact.AssistantTelephoneNumber);
            }

            if (!string.IsNullOrEmpty(contact.BusinessTelephoneNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Business, contact.BusinessTelephoneNumber);
            }

            if (!string.IsNullOrEmpty(contact.Business2TelephoneNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Business2, contact.Business2TelephoneNumber);
            }

            if (!string.IsNullOrEmpty(contact.CallbackTelephoneNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Callback, contact.CallbackTelephoneNumber);
            }

            if (!string.IsNullOrEmpty(contact.CarTelephoneNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Car, contact.CarTelephoneNumber);
            }

            if (!string.IsNullOrEmpty(contact.CompanyMainTelephoneNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Company, contact.CompanyMainTelephoneNumber);
            }

            if (!string.IsNullOrEmpty(contact.HomeTelephoneNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Home, contact.HomeTelephoneNumber);
            }

            if (!string.IsNullOrEmpty(contact.Home2TelephoneNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Home2, contact.Home2TelephoneNumber);
            }

            if (!string.IsNullOrEmpty(contact.ISDNNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.ISDN, contact.ISDNNumber);
            }

            if (!string.IsNullOrEmpty(contact.MobileTelephoneNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Mobile, contact.MobileTelephoneNumber);
            }

            if (!string.IsNullOrEmpty(contact.OtherTelephoneNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Other, contact.OtherTelephoneNumber);
            }

            if (!string.IsNullOrEmpty(contact.PagerNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Pager, contact.PagerNumber);
            }

            if (!string.IsNullOrEmpty(contact.PrimaryTelephoneNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Primary, contact.PrimaryTelephoneNumber);
            }

            if (!string.IsNullOrEmpty(contact.RadioTelephoneNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Radio, contact.RadioTelephoneNumber);
            }


            return calleeInfo;
        }

        /// <summary>
        /// An Exchange user contributes a business number and a mobile number at most. No picture
        /// is loaded, so ProfilePic stays null.
        /// </summary>
        public static CalleeInfo FromExchangeUser(ExchangeUser excUser)
        {
            var calleeInfo = new CalleeInfo()
            {
                FirstName = excUser.FirstName,
                LastName = excUser.LastName,
            };
            if (!string.IsNullOrEmpty(excUser.BusinessTelephoneNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Business, excUser.BusinessTelephoneNumber);
            }

            if (!string.IsNullOrEmpty(excUser.MobileTelephoneNumber))
            {
                calleeInfo.AddPhone(PhoneNumberTypes.Mobile, excUser.MobileTelephoneNumber);
            }
            return calleeInfo;
        }

        /// <summary>
        /// Copies the contact's picture attachment into ProfilePic. Any exception is swallowed,
        /// leaving ProfilePic null, so a picture that fails to load does not stop the contact from
        /// being built.
        /// </summary>
        private static void AddOutlookProfilePicture(ContactItem contact, CalleeInfo calleeInfo)
        {
            Attachment contactPicture = null;
            
            try
            {
                // SaveAsFile writes the attachment to disk, so the picture makes a round trip
                // through a fixed-name file in the user's application-data folder.
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ContactPicture.jpg");
                contactPicture = contact.Attachments["ContactPicture.jpg"];
                contactPicture.SaveAsFile(path);
                // Image.FromStream needs its stream open for the life of the image, so the picture
                // is a copy that outlives the stream.
                using (var fs = File.OpenRead(path))
                using (var image = Image.FromStream(fs))
                {
                    calleeInfo.ProfilePic = new Bitmap(image);
                }
                // The file is deleted only after the using blocks have closed the stream, because
                // an open read stream would block deletion.
                File.Delete(path);
                // Returning from inside try still runs finally, so the attachment is released on
                // success as well as on failure.
                return;
            }
            catch (System.Exception)
            {
            }
            finally
            {
                if (contactPicture != null)
                {
                    // ReleaseComObject drops the runtime's reference to the Outlook attachment now
                    // instead of waiting for garbage collection.
                    Marshal.ReleaseComObject(contactPicture);
                }
            }
        }

        public static void InitiateCall(string phone)
        {
            try
            {
                // Process.Start passes the votel: URI to the shell, which opens the program
                // registered for that scheme. The number is appended exactly as given.
                Process.Start("votel:" + phone);
            }
            catch
            {
                //do nothing, we're here if there is no Click2Call AddIn installed and votel: links are not overridden
            }
        }
        #endregion Static Methods
    }
}
