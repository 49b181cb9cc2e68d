namespace OutlookClickToCall
{
    partial class AddinModule
    {
        private System.ComponentModel.IContainer components;
        private AddinExpress.MSO.ADXRibbonContextMenu adxRibbonRecipientContextMenu;
        private AddinExpress.MSO.ADXRibbonButton adxRibbonRecipientButtonCall;
        private AddinExpress.MSO.ADXRibbonContextMenu adxRibbonContactContextMenu;
        private AddinExpress.MSO.ADXRibbonButton adxRibbonContactButtonCall;
        private AddinExpress.MSO.ADXOutlookAppEvents adxOutlookAppEvents;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.adxRibbonRecipientContextMenu = new AddinExpress.MSO.ADXRibbonContextMenu(this.components);
            this.adxRibbonRecipientButtonCall = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonContactContextMenu = new AddinExpress.MSO.ADXRibbonContextMenu(this.components);
            this.adxRibbonContactButtonCall = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxOutlookAppEvents = new AddinExpress.MSO.ADXOutlookAppEvents(this.components);
            // 
            // adxRibbonRecipientContextMenu
            // 
            this.adxRibbonRecipientContextMenu.ContextMenuNames.AddRange(new string[] {
            "Office.IMLayerUI.ContextMenuContactCardRecipient"});
            this.adxRibbonRecipientContextMenu.Controls.Add(this.adxRibbonRecipientButtonCall);
            this.adxRibbonRecipientContextMenu.Ribbons = ((AddinExpress.MSO.ADXRibbons)(((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose)
            | AddinExpress.MSO.ADXRibbons.msrOutlookAppointment)));
            // 
            // adxRibbonRecipientButtonCall
            // 
            this.adxRibbonRecipientButtonCall.Caption = "Call with &zaltatro";
            this.adxRibbonRecipientButtonCall.Id = "adxRibbonButton_28fd6af55d0f4317b5e93663e3cff6a3";
            this.adxRibbonRecipientButtonCall.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonRecipientButtonCall.Ribbons = ((AddinExpress.MSO.ADXRibbons)(((AddinExpress.MSO.ADXRibbons.msrOutlookMailRead | AddinExpress.MSO.ADXRibbons.msrOutlookMailCompose)
            | AddinExpress.MSO.ADXRibbons.msrOutlookAppointment)));
            this.adxRibbonRecipientButtonCall.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxRibbonRecipientButtonCall_OnClick);
            // 
            // adxRibbonContactContextMenu
            // 
            this.adxRibbonContactContextMenu.ContextMenuNames.AddRange(new string[] {
            "Outlook.Contact.ContextMenuContactsMoreActions",
            "Outlook.Explorer.ContextMenuContactItem"});
            this.adxRibbonContactContextMenu.Controls.Add(this.adxRibbonContactButtonCall);
            this.adxRibbonContactContextMenu.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.msrOutlookContact | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
            // 
            // adxRibbonContactButtonCall
            // 
            this.adxRibbonContactButtonCall.Caption = "Call with &zaltatro";
            this.adxRibbonContactButtonCall.Id = "adxRibbonButton_eb2816327d3d4198ac886ab348138b0a";
            this.adxRibbonContactButtonCall.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonContactButtonCall.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.msrOutlookContact | AddinExpress.MSO.ADXRibbons.msrOutlookExplorer)));
            this.adxRibbonContactButtonCall.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(this.adxRibbonContactButtonCall_OnClick);
            // 
            // adxOutlookAppEvents
            // 
            this.adxOutlookAppEvents.ExplorerSelectionChange += new AddinExpress.MSO.ADXOlExplorer_EventHandler(this.adxOutlookEvents_ExplorerSelectionChange);
            // 
            // AddinModule
            // 
            this.AddinName = "zaltatro Outlook Click to Call";
            this.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaOutlook;
        }
    }
}
