/*
 * Defines the workout upload window and its controller, which fills a table of workouts from a
 * WorkoutUploadViewModel and forwards button clicks to the model's commands. Each constructor runs
 * the base initialisation, then Initialize builds the view model, hands it to the base class as
 * baseViewModel, styles the outlets and wires the table source and button handlers. Only the
 * string constructor supplies a workout item; the others pass null to the view model.
 */
using Foundation;
using System;
using System.Web;
using AppKit;
using LibUsbDotNet;
using LibUsbDotNet.Main;
using Cynovex.Code.ViewModels;

namespace CynoVex.Mac
{
	[Register("WorkoutUploadWindow")]
	public class WorkoutUploadWindow : NSWindow
	{
		public WorkoutUploadWindow (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public WorkoutUploadWindow (NSCoder coder) : base (coder)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			
		}
	}

    [Register("WorkoutUploadWindowController")]
    public class WorkoutUploadWindowController : BaseWindowController
    {
        #region Constructors
        private string WorkoutItem;
        private WorkoutUploadViewModel currentViewModel;

        public WorkoutUploadWindowController(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public WorkoutUploadWindowController(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        public WorkoutUploadWindowController(string Item)
            : base("WorkoutUploadWindow")
        {
            WorkoutItem = Item;
            Initialize();
        }


        /// <summary>
        /// Hides the base Window property with a typed cast, which throws if the nib's window is of
        /// another class.
        /// </summary>
        public new WorkoutUploadWindow Window
        {
            get { return (WorkoutUploadWindow)base.Window; }
        }

        private void Initialize()
        {
            // baseViewModel is set before Window is first read, since reading it loads the nib and
            // runs WindowDidLoad, which subscribes to baseViewModel.
            currentViewModel = new WorkoutUploadViewModel(WorkoutItem);
            baseViewModel = currentViewModel;

            // Reading Window here also loads the nib, so the outlets used below are connected.
            Window.ContentView.WantsLayer = true;
            separatorView.WantsLayer = true;

            separatorView.Layer.BackgroundColor = NSColor.Gray.CGColor;
            lblTitle.StringValue = currentViewModel.Title;

            btnCancel.Title = currentViewModel.cancelButtonTitle;
            btnUpload.Title = currentViewModel.uploadButtonTitle;

            btnCancel.Activated += BtnCancel_Activated;
            btnUpload.Activated += BtnUpload_Activated;

            // Registering the cell nib under WorkoutUploadCellView.Key lets the table create cells
            // for that key.
            tblWorkoutUpload.RegisterNib(WorkoutUploadCellView.Nib, WorkoutUploadCellView.Key);
            WorkoutsTableViewSource source = new WorkoutsTableViewSource(tblWorkoutUpload);
            source.WorkoutsItemSource = currentViewModel.WorkoutsUploadItemSource;
            tblWorkoutUpload.Source = source;

            btnCancel.WantsLayer = true;
            // The cancel button gets a layer-backed grey fill; both buttons get white titles.
            btnCancel.Layer.BackgroundColor = Mac_Utility.GetColorFromHex("#747474").CGColor;
            Mac_Utility.SetButtonTitleColor(btnCancel, NSColor.White);
            Mac_Utility.SetButtonTitleColor(btnUpload, NSColor.White);
        }
        #endregion

        #region Events
        void BtnCancel_Activated(object sender, EventArgs e)
        {
            // Cancel passes this controller as the command parameter; upload runs without one.
            currentViewModel.cancelCommand.Execute(this);
        }

        void BtnUpload_Activated(object sender, EventArgs e)
        {
            currentViewModel.uploadCommand.Execute();
        }
        #endregion

        #region Outlets
        [Outlet]
        NSButton btnCancel { get; set; }

        [Outlet]
        NSButton btnUpload { get; set; }

        [Outlet]
        NSTextField lblTitle { get; set; }

        [Outlet]
        NSView separatorView { get; set; }

        [Outlet]
        NSTableView tblWorkoutUpload { get; set; }

        /// <summary>
        /// Disposes each connected outlet and nulls its reference, so a second call finds nothing
        /// to release.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnCancel != null)
            {
                btnCancel.Dispose();
                btnCancel = null;
            }

            if (separatorView != null)
            {
                separatorView.Dispose();
                separatorView = null;
            }

            if (btnUpload != null)
            {
                btnUpload.Dispose();
                btnUpload = null;
            }

            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }

            if (tblWorkoutUpload != null)
            {
                tblWorkoutUpload.Dispose();
                tblWorkoutUpload = null;
            }
        }
        #endregion

    }
}
