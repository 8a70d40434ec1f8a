/*
 * Shows a pop-up window that lists the cloud drive applications currently running. The bool
 * constructor builds a view model and copies its title, message and button texts into the outlets.
 * It styles the separator and buttons and wires both buttons to the view model's commands. It then
 * scans the app delegate's running applications, maps each lowercased bundle identifier to a drive
 * name, drops duplicates and fills one or two list labels. Initialize reads Window and every
 * outlet directly, so it relies on the base constructor having loaded them.
 */
using System;
using AppKit;
using Foundation;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
    [Register("CloudDrivesPopUpWindowController")]
    public class CloudDrivesPopUpWindowController : BaseWindowController
    {
        /// <summary>
        /// Created in Initialize and also handed to the base class as baseViewModel; both button
        /// handlers execute commands on this instance.
        /// </summary>
        CloudDrivesPopUpViewModel currentViewModel;

        /// <summary>
        /// Stays false unless the bool constructor sets it; its only use is as the argument to the
        /// view model's constructor.
        /// </summary>
        bool IsFromOnBoarding;

        public CloudDrivesPopUpWindowController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public CloudDrivesPopUpWindowController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// This is the only constructor that sets IsFromOnBoarding and runs Initialize; the nib and
        /// handle constructors have no window or outlets yet.
        /// </summary>
        public CloudDrivesPopUpWindowController(bool isFromOnBoarding) : base("CloudDrivesPopUpWindow")
        {
            IsFromOnBoarding = isFromOnBoarding;
            Initialize();
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        public new CloudDrivesPopUpWindow Window
        {
            // The cast throws InvalidCastException if the base window is any other type.
            get { return (CloudDrivesPopUpWindow)base.Window; }
        }

        void Initialize()
        {
            currentViewModel = new CloudDrivesPopUpViewModel(IsFromOnBoarding);
            // The base class and this controller share the same view model instance.
            baseViewModel = currentViewModel;

            this.Window.ContentView.WantsLayer = true;
            titleLable.StringValue = currentViewModel.Title;

            cancelButton.Title = currentViewModel.cancelButtonTitle;
            msgLabel.StringValue = currentViewModel.msgLabel;
            Okbutton.Title = currentViewModel.okButtonTitle;

            // The view must be layer-backed first so that the Layer set on the next line exists.
            seperatorView.WantsLayer = true;
            seperatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;

            cancelButton.WantsLayer = true;
            cancelButton.Layer.BackgroundColor = NSColor.Gray.CGColor;

            // Each handler passes this controller as the command parameter.
            cancelButton.Activated += BtnCancel_Activated;
            Okbutton.Activated += BtnOK_Activated;

            Mac_Utility.SetButtonTitleColor(cancelButton, NSColor.White);
            Mac_Utility.SetButtonTitleColor(Okbutton, NSColor.White);


            // Detect cloud drive applications among the running applications
            var runningApplications = AppDelegate.appDelegate.RunningApplications;
            var allCloudDrives = new System.Collections.Generic.List<string>();

            foreach (var runningApp in runningApplications)
            {
                // The match is on the lowercased bundle identifier, not the display name, so every
                // pattern below must be lowercase. CheckCloudServices keeps only applications
                // that have a BundleIdentifier.
                var bundleIdentifier = runningApp.BundleIdentifier.ToLower();
                // The branches are tested in order and the first match wins, so one application
                // adds at most one name. For example, an identifier containing both "dropbox" and
                // "onedrive" counts only as Dropbox.
                if (bundleIdentifier.Contains("google drive") || bundleIdentifier.Contains("googledrive")) {
                    allCloudDrives.Add("Google Drive");
                }
                else if (bundleIdentifier.Contains("dropbox")) {
                    allCloudDrives.Add("Dropbox");
                }
                else if (bundleIdentifier.Contains(".box")) {
                    allCloudDrives.Add("Box");
                }
                else if (bundleIdentifier.Contains("nextcloud")) {
                    allCloudDrives.Add("NextCloud");
                }
                else if (bundleIdentifier.Contains("mega")) {
                    allCloudDrives.Add("Mega");
                }
                else if (bundleIdentifier.Contains("spideroak")) {
                    allCloudDrives.Add("SpiderOak");
                }
                else if (bundleIdentifier.Contains("onedrive")) {
                    allCloudDrives.Add("OneDrive");
                }
                else if (bundleIdentifier.Contains("idrive")) {
                    allCloudDrives.Add("iDrive");
                }
                else if (bundleIdentifier.Contains("icloud")) {
                    allCloudDrives.Add("iCloud");
                }
                else if (bundleIdentifier.Contains("pcloud")) {
                    allCloudDrives.Add("pCloud");
                }
             
            }

            // Several running processes of one service can add the same name more than once;
            // Distinct removes the repeats and keeps the order of first appearance.
            allCloudDrives = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Distinct(allCloudDrives));
            // With 7 names, the first label gets indices 0 to 4 and the second gets GetRange(5,
            // 2). With 5 or fewer names, all of them go to the first label and the second label is
            // not written. With no names, the first label becomes an empty string.
            if (allCloudDrives.Count > 5)
            {
                DrivesList1Label.StringValue = string.Join("\n", allCloudDrives.GetRange(0, 5));
                DrivesList2Label.StringValue = string.Join("\n", allCloudDrives.GetRange(5, allCloudDrives.Count - 5));

            }
            else
            {
                DrivesList1Label.StringValue = string.Join("\n", allCloudDrives );
            }
        }

        void BtnCancel_Activated(object sender, EventArgs e)
        {
            currentViewModel.cancelCommand.Execute(this);
        }

        void BtnOK_Activated(object sender, EventArgs e)
        {
            currentViewModel.OKCommand.Execute(this);
        }

        [Outlet]
        NSButton cancelButton { get; set; }

        [Outlet]
        NSTextField DrivesList1Label { get; set; }

        [Outlet]
        NSTextField DrivesList2Label { get; set; }

        [Outlet]
        NSTextField msgLabel { get; set; }

        [Outlet]
        NSButton Okbutton { get; set; }

        [Outlet]
        NSView seperatorView { get; set; }

        [Outlet]
        NSTextField titleLable { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null. The null checks mean a repeated call
        /// skips outlets that are already released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (cancelButton != null)
            {
                cancelButton.Dispose();
                cancelButton = null;
            }

            if (msgLabel != null)
            {
                msgLabel.Dispose();
                msgLabel = null;
            }

            if (Okbutton != null)
            {
                Okbutton.Dispose();
                Okbutton = null;
            }

            if (seperatorView != null)
            {
                seperatorView.Dispose();
                seperatorView = null;
            }

            if (DrivesList1Label != null)
            {
                DrivesList1Label.Dispose();
                DrivesList1Label = null;
            }

            if (titleLable != null)
            {
                titleLable.Dispose();
                titleLable = null;
            }

            if (DrivesList2Label != null)
            {
                DrivesList2Label.Dispose();
                DrivesList2Label = null;
            }
        }
    }
}
