/*
 * Shows one callee's name, profile picture and logo, and adds one button for each of the callee's
 * phone numbers. A click passes that button's raw number to CalleeInfo.InitiateCall and then
 * closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OutlookClickToCall.Models;

namespace OutlookClickToCall.UIElements
{
    /// <summary>
    /// Lists the callee's numbers; picking one places the call and closes the dialog.
    /// </summary>
    public partial class CallDialog : Form
    {
        public CallDialog(CalleeInfo callee)
        {
            InitializeComponent();
            labelName.Text = callee.FullName;
            pictureBoxProfile.Image = callee.ProfilePic;
            // The picture box is hidden when there is no profile picture, so no empty square is
            // left beside the name.
            pictureBoxProfile.Visible = callee.ProfilePic != null;
            pictureBoxLogo.Image = callee.EightByEightLogo;

            foreach (PhoneData phone in callee.Phones)
            {
                // Each button keeps its PhoneData in Tag, and PhoneButton_Click reads it back from
                // there to learn which number to call.
                Button button = new Button()
                {
                    AutoSize = true,
                    Image = phone.CallIcon,
                    ImageAlign = ContentAlignment.MiddleLeft,
                    Tag = phone,
                    Text = $"{phone.Description}: {phone.FormattedPhoneNumber}",
                    TextImageRelation = TextImageRelation.ImageBeforeText
                };
                button.Click += PhoneButton_Click;
                flowLayoutPanelPhones.Controls.Add(button);
            }
        }

        private void PhoneButton_Click(object sender, EventArgs e)
        {
            CalleeInfo.InitiateCall(((sender as Button).Tag as PhoneData).PhoneNumberRaw);
            Close();
        }
    }
}
