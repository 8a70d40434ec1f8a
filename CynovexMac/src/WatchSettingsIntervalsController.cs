/*
 * Drives the macOS screen for interval workout settings: a warm-up, two segments, a cooldown and a
 * repetition count. ViewDidLoad binds the nib's text fields and labels to IntervalsViewModel
 * through MvvmCross. It fills the four combo boxes once from the view model's picker lists and
 * wires the end of editing in each field to SaveCommand. When a combo box changes, its action
 * packs the selection into a Picker via createPickerData and hands it to ExecutePickerSelection;
 * the two segment actions then re-run the visibility helpers, which swap a time panel for a
 * distance panel. currentViewModel is set in ViewDidLoad and read by the actions and visibility
 * helpers, so none of them may run before the view has loaded.
 */
using System;
using AppKit;
using CoreFoundation;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using Cynovex;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings;

namespace CynoVex.Mac
{
    /// <summary>
    /// MvxViewFor ties this controller to IntervalsViewModel so MvvmCross supplies that view model.
    /// Register exposes the class to the Objective-C runtime under this name, which is the name the
    /// nib uses to instantiate the controller.
    /// </summary>
    [MvxViewFor(typeof(IntervalsViewModel))]
    [Register("WatchSettingsIntervalsController")]
    public class WatchSettingsIntervalsController : BaseViewController
    {
        #region Binding Properties
        /// <summary>
        /// The nib fills these outlets when the view loads, and they stay null until then, so
        /// ViewDidLoad is the earliest point where the code below touches them.
        /// </summary>
        [Outlet]
        AppKit.NSButton btnBack { get; set; }

        /// <summary>
        /// Each section (warm-up, segment 1, segment 2, cooldown) has a combo box that picks its
        /// mode and a set of hours, minutes and seconds fields. The two segments also carry a
        /// distance field and a units label.
        /// </summary>
        [Outlet]
        AppKit.NSComboBox cooldownDropdown { get; set; }

        [Outlet]
        AppKit.NSTextField cooldownHoursLbl { get; set; }

        [Outlet]
        AppKit.NSTextField cooldownHoursTF { get; set; }

        [Outlet]
        AppKit.NSTextField cooldownMinsLbl { get; set; }

        [Outlet]
        AppKit.NSTextField cooldownMinsTF { get; set; }

        [Outlet]
        AppKit.NSTextField cooldownSecLbl { get; set; }

        [Outlet]
        AppKit.NSTextField cooldownSecTF { get; set; }

        [Outlet]
        AppKit.NSView coolDownTimeView { get; set; }

        [Outlet]
        AppKit.NSTextField lblCooldown { get; set; }

        [Outlet]
        AppKit.NSTextField lblRepetations { get; set; }

        [Outlet]
        AppKit.NSTextField lblSegment1 { get; set; }

        [Outlet]
        AppKit.NSTextField lblSegment2 { get; set; }

        [Outlet]
        AppKit.NSTextField lblTitle { get; set; }

        [Outlet]
        AppKit.NSTextField lblWarmup { get; set; }

        [Outlet]
        AppKit.NSTextField repetitionsDataTextField { get; set; }

        [Outlet]
        AppKit.NSTextField repetitionslbl { get; set; }

        [Outlet]
        AppKit.NSComboBox segment1Dropdown { get; set; }

        [Outlet]
        AppKit.NSTextField Segment1HoursLbl { get; set; }

        [Outlet]
        AppKit.NSTextField Segment1HoursTF { get; set; }

        [Outlet]
        AppKit.NSTextField Segment1MilesLbl { get; set; }

        [Outlet]
        AppKit.NSTextField Segment1MilesTF { get; set; }

        [Outlet]
        AppKit.NSTextField Segment1MinsLbl { get; set; }

        [Outlet]
        AppKit.NSTextField Segment1MinsTF { get; set; }

        /// <summary>
        /// Segment1MiView and Segment1TimeView are alternatives, and SetSegment1Visibility leaves
        /// exactly one of them shown after each call.
        /// </summary>
        [Outlet]
        AppKit.NSView Segment1MiView { get; set; }

        [Outlet]
        AppKit.NSTextField Segment1SecLbl { get; set; }

        [Outlet]
        AppKit.NSTextField Segment1SecTF { get; set; }

        [Outlet]
        AppKit.NSView Segment1TimeView { get; set; }

        [Outlet]
        AppKit.NSComboBox segment2Dropdown { get; set; }

        [Outlet]
        AppKit.NSTextField Segment2HoursLbl { get; set; }

        [Outlet]
        AppKit.NSTextField Segment2HoursTF { get; set; }

        [Outlet]
        AppKit.NSTextField Segment2MilesLbl { get; set; }

        [Outlet]
        AppKit.NSTextField Segment2MilesTF { get; set; }

        [Outlet]
        AppKit.NSTextField Segment2MinsLbl { get; set; }

        [Outlet]
        AppKit.NSTextField Segment2MinsTF { get; set; }

        /// <summary>
        /// Segment2MiView and Segment2TimeView pair up the same way and are switched by
        /// SetSegment2Visibility.
        /// </summary>
        [Outlet]
        AppKit.NSView Segment2MiView { get; set; }

        [Outlet]
        AppKit.NSTextField Segment2SecLbl { get; set; }

        [Outlet]
        AppKit.NSTextField Segment2SecTF { get; set; }

        [Outlet]
        AppKit.NSView Segment2TimeView { get; set; }

        [Outlet]
        AppKit.NSComboBox warmUpDropdown { get; set; }

        [Outlet]
        AppKit.NSTextField warmUpHoursLbl { get; set; }

        [Outlet]
        AppKit.NSTextField warmUpHoursTF { get; set; }

        [Outlet]
        AppKit.NSTextField warmUpMinsLbl { get; set; }

        [Outlet]
        AppKit.NSTextField warmUpMinsTF { get; set; }

        [Outlet]
        AppKit.NSTextField warmUpSecLbl { get; set; }

        [Outlet]
        AppKit.NSTextField warmUpSecTF { get; set; }

        [Outlet]
        AppKit.NSView warmupTimeView { get; set; }
        #endregion

        #region Actions
        /// <summary>
        /// These actions run when the user changes a combo box selection. Each reads the index and
        /// displayed text from the sender, tags them with a fixed picker name and passes the
        /// resulting Picker to the view model.
        /// </summary>
        [Action("cooldownDropDownMethod:")]
        private void cooldownDropDownMethod(NSObject sender)
        {
            // The sender must be an NSComboBox, because for any other sender the cast yields null
            // and the next line throws. SelectedIndex is narrowed to int, and with no selection it
            // is -1; that value is passed on unchanged.
            NSComboBox dropdown = sender as NSComboBox;
            // cmbCooldown is the only data in the Picker that says which section this selection
            // belongs to. The four actions differ only in this string and in the follow-up call
            // after it.
            var pickerData = createPickerData((int)dropdown.SelectedIndex, "cmbCooldown", dropdown.SelectedValue.ToString());
            currentViewModel.ExecutePickerSelection(pickerData);
        }

        [Action("segment1DropDownMethod:")]
        private void segment1DropDownMethod(NSObject sender)
        {
            NSComboBox dropdown = sender as NSComboBox;
            var pickerData = createPickerData((int)dropdown.SelectedIndex, "cmbSegment1", dropdown.SelectedValue.ToString());
            currentViewModel.ExecutePickerSelection(pickerData);
            // SetSegment1Visibility reads Segment1SelectedIndex from the view model, not from the
            // combo box. The panels therefore follow whatever index the view model holds once
            // ExecutePickerSelection has returned, which is why this call comes second.
            SetSegment1Visibility();
        }

        [Action("segment2DropDownMethod:")]
        private void segment2DropDownMethod(NSObject sender)
        {
            NSComboBox dropdown = sender as NSComboBox;
            var pickerData = createPickerData((int)dropdown.SelectedIndex, "cmbSegment2", dropdown.SelectedValue.ToString());
            currentViewModel.ExecutePickerSelection(pickerData);
            // Same order as segment 1: the view model is updated first, then the segment 2 panels
            // are swapped from its stored index.
            SetSegment2Visibility();
        }

        [Action("warmUpDropDownMethod:")]
        private void warmUpDropDownMethod(NSObject sender)
        {
            NSComboBox dropdown = sender as NSComboBox;
            // Warm-up and cooldown changes do not alter any panel's visibility here. Whether their
            // time fields can be edited comes instead from the Enabled bindings to IsWarmupEnable
            // and IsCooldownEnable set up in ViewDidLoad.
            var pickerData = createPickerData((int)dropdown.SelectedIndex, "cmbWarmup", dropdown.SelectedValue.ToString());
            currentViewModel.ExecutePickerSelection(pickerData);
        }
        #endregion

        /// <summary>
        /// Three constructors cover creation from a native handle, from a nib archive and from
        /// code. Each one ends in Initialize, so setup shared by all paths belongs there.
        /// </summary>
        public WatchSettingsIntervalsController(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Export maps this constructor to the initWithCoder: selector, which is used when the
        /// controller is unarchived from a nib.
        /// </summary>
        [Export("initWithCoder:")]
        public WatchSettingsIntervalsController(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        /// <summary>
        /// Loads the nib named WatchSettingsIntervals from the main bundle, so the name must match
        /// that nib file for the view and its outlets to load.
        /// </summary>
        public WatchSettingsIntervalsController()
            : base("WatchSettingsIntervals", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        /// <summary>
        /// Hides the base View behind a typed one. The cast throws if the loaded root view is not a
        /// WatchSettingsIntervals, so the nib's root view class must match.
        /// </summary>
        public new WatchSettingsIntervals View
        {
            get
            {
                return (WatchSettingsIntervals)base.View;
            }
        }

        /// <summary>
        /// Typed copy of ViewModel, assigned in ViewDidLoad and null before then.
        /// </summary>
        private IntervalsViewModel currentViewModel;

        public override void ViewDidLoad()
        {
            // base.ViewDidLoad runs before ViewModel is read and any binding is created, so
            // whatever the base class prepares there is in place for the cast and bindings below.
            base.ViewDidLoad();
            // Makes the root view layer-backed.
            View.WantsLayer = true;
            currentViewModel = (IntervalsViewModel)ViewModel;

            // Section captions come from AppResources and are assigned once here. Unlike the title
            // they are not bound, so nothing in the view model changes them afterwards.
            lblWarmup.StringValue = AppResources.warmup;
            lblCooldown.StringValue = AppResources.Cooldown;
            lblRepetations.StringValue = AppResources.number_of_repititions;
            lblSegment1.StringValue = AppResources.segment_1;
            lblSegment2.StringValue = AppResources.segment_2;

            // Title display
            this.CreateBinding(lblTitle).To((IntervalsViewModel vm) => vm.Title).Apply();

            // Back button
            this.CreateBinding(btnBack).To((IntervalsViewModel vm) => vm.BackCommand).Apply();

            // Each warm-up time field is bound to its view model value, and all three also have
            // their Enabled flag bound to IsWarmupEnable. That way the hours, minutes and seconds
            // fields are switched on or off together.
            this.CreateBinding(warmUpHoursTF).To((IntervalsViewModel vm) => vm.WarmupHours).Apply();

            this.CreateBinding(warmUpSecTF).To((IntervalsViewModel vm) => vm.WarmupSeconds).Apply();

            this.CreateBinding(warmUpMinsTF).To((IntervalsViewModel vm) => vm.WarmupMinutes).Apply();

            this.CreateBinding(warmUpHoursTF).For(tf => tf.Enabled).To<IntervalsViewModel>(vm => vm.IsWarmupEnable).Apply();

            this.CreateBinding(warmUpSecTF).For(tf => tf.Enabled).To<IntervalsViewModel>(vm => vm.IsWarmupEnable).Apply();

            this.CreateBinding(warmUpMinsTF).For(tf => tf.Enabled).To<IntervalsViewModel>(vm => vm.IsWarmupEnable).Apply();

            this.CreateBinding(cooldownHoursTF).To((IntervalsViewModel vm) => vm.CooldownHours).Apply();

            this.CreateBinding(cooldownSecTF).To((IntervalsViewModel vm) => vm.CooldownSeconds).Apply();

            this.CreateBinding(cooldownMinsTF).To((IntervalsViewModel vm) => vm.CooldownMinutes).Apply();

            // The cooldown fields get the same treatment: values bound individually, Enabled bound
            // jointly to IsCooldownEnable.
            this.CreateBinding(cooldownHoursTF).For(tf => tf.Enabled).To<IntervalsViewModel>(vm => vm.IsCooldownEnable).Apply();

            this.CreateBinding(cooldownSecTF).For(tf => tf.Enabled).To<IntervalsViewModel>(vm => vm.IsCooldownEnable).Apply();

            this.CreateBinding(cooldownMinsTF).For(tf => tf.Enabled).To<IntervalsViewModel>(vm => vm.IsCooldownEnable).Apply();

            // Segment fields are bound only for their values and have no Enabled binding. Whether
            // the time set or the distance set is shown is decided by the visibility helpers
            // instead.
            this.CreateBinding(Segment1HoursTF).To((IntervalsViewModel vm) => vm.Segment1Hours).Apply();

            this.CreateBinding(Segment1MinsTF).To((IntervalsViewModel vm) => vm.Segment1Minutes).Apply();

            this.CreateBinding(Segment1SecTF).To((IntervalsViewModel vm) => vm.Segment1Seconds).Apply();

            this.CreateBinding(Segment1MilesTF).To((IntervalsViewModel vm) => vm.Segment1Distance).Apply();

            this.CreateBinding(Segment2HoursTF).To((IntervalsViewModel vm) => vm.Segment2Hours).Apply();

            this.CreateBinding(Segment2MinsTF).To((IntervalsViewModel vm) => vm.Segment2Minutes).Apply();

            this.CreateBinding(Segment2SecTF).To((IntervalsViewModel vm) => vm.Segment2Seconds).Apply();

            this.CreateBinding(Segment2MilesTF).To((IntervalsViewModel vm) => vm.Segment2Distance).Apply();

            // Both distance labels read the same DistanceUnits value, so one change in the view
            // model relabels both segments.
            this.CreateBinding(Segment1MilesLbl).To<IntervalsViewModel>(vm => vm.DistanceUnits).Apply();

            this.CreateBinding(Segment2MilesLbl).To<IntervalsViewModel>(vm => vm.DistanceUnits).Apply();

            // The repetition count field binds to NoOfRepetitions and, further down, also triggers
            // SaveCommand when editing ends.
            this.CreateBinding(repetitionsDataTextField).To<IntervalsViewModel>(vm => vm.NoOfRepetitions).Apply();

            // Warmup drop down 
            warmUpDropdown.RemoveAll();
            // Combo boxes are filled by hand, not bound. RemoveAll drops any items the nib
            // supplied, each picker string is added as an NSString, and the view model's stored
            // index is selected. Because this runs only here, later changes to the picker lists or
            // indexes in the view model do not reach the combo boxes.
            foreach (string p in currentViewModel.WarmupPickerData)
            {
                warmUpDropdown.Add(new NSString(p));
            }
            warmUpDropdown.SelectItem(currentViewModel.WarmupSelectedIndex);
            // Segment 1 drop down
            segment1Dropdown.RemoveAll();
            foreach (string p in currentViewModel.Segment1PickerData)
            {
                segment1Dropdown.Add(new NSString(p));
            }
            segment1Dropdown.SelectItem(currentViewModel.Segment1SelectedIndex);
            // Segment 2 drop down
            segment2Dropdown.RemoveAll();
            foreach (string p in currentViewModel.Segment1PickerData)
            {
                segment2Dropdown.Add(new NSString(p));
            }
            segment2Dropdown.SelectItem(currentViewModel.Segment2SelectedIndex);

            // Cooldown drop down
            cooldownDropdown.RemoveAll();
            foreach (string p in currentViewModel.CooldownPickerData)
            {
                cooldownDropdown.Add(new NSString(p));
            }
            cooldownDropdown.SelectItem(currentViewModel.CooldownSelectedIndex);

            // Save Commands
            this.CreateBinding(warmUpHoursTF).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();
            // Together with the binding just above, these EditingEnded bindings make each of the
            // fifteen time, distance and repetition fields fire SaveCommand whenever editing in it
            // ends. Every finished edit in any section therefore triggers a save.
            this.CreateBinding(warmUpMinsTF).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();
            this.CreateBinding(warmUpSecTF).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();

            this.CreateBinding(Segment1HoursTF).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();
            this.CreateBinding(Segment1MinsTF).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();
            this.CreateBinding(Segment1SecTF).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();
            this.CreateBinding(Segment1MilesTF).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();

            this.CreateBinding(Segment2HoursTF).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();
            this.CreateBinding(Segment2MinsTF).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();
            this.CreateBinding(Segment2SecTF).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();
            this.CreateBinding(Segment2MilesTF).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();

            this.CreateBinding(cooldownHoursTF).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();
            this.CreateBinding(cooldownMinsTF).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();
            this.CreateBinding(cooldownSecTF).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();
            this.CreateBinding(repetitionsDataTextField).For("EditingEnded").To((IntervalsViewModel vm) => vm.SaveCommand).Apply();

            // Run once at load so the segment panels match the stored selections before the user
            // touches either combo box.
            SetSegment1Visibility();
            SetSegment2Visibility();
        }

        /// <summary>
        /// Index 1 shows the time panel and hides the distance panel, and any other index shows the
        /// distance panel instead. For example, a Segment2SelectedIndex of 0, 2 or -1 hides
        /// Segment2TimeView and shows Segment2MiView. Both outlets must be set, so this must not
        /// run after ReleaseDesignerOutlets.
        /// </summary>
        private void SetSegment2Visibility()
        {
            if (currentViewModel.Segment2SelectedIndex == 1)
            {
                Segment2TimeView.Hidden = false;
                Segment2MiView.Hidden = true;
            }
            else
            {
                Segment2TimeView.Hidden = true;
                Segment2MiView.Hidden = false;
            }
        }

        /// <summary>
        /// Same rule for segment 1: only index 1 selects the hours, minutes and seconds panel. With
        /// Segment1SelectedIndex 1, Segment1TimeView is shown and Segment1MiView hidden; with 0 it
        /// is the reverse.
        /// </summary>
        private void SetSegment1Visibility()
        {
            if (currentViewModel.Segment1SelectedIndex == 1)
            {
                Segment1TimeView.Hidden = false;
                Segment1MiView.Hidden = true;
            }
            else
            {
                Segment1TimeView.Hidden = true;
                Segment1MiView.Hidden = false;
            }
        }

        /// <summary>
        /// Packs one combo box selection into a Picker for ExecutePickerSelection. The three
        /// arguments are stored as given with no range check, so an index of -1 from an empty
        /// selection reaches the view model as -1.
        /// </summary>
        public Picker createPickerData(int index, string name, string value)
        {
            return new Picker() { SelectedIndex = index, PickerName = name, SelectedValue = value };
        }

        /// <summary>
        /// Disposes each outlet it lists that is set and then nulls the property, so a repeated
        /// call finds null and skips it. Once it has run, the actions, bindings and visibility
        /// helpers above can no longer reach these controls.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            // Every block follows the same check, Dispose, null sequence. The null check keeps
            // outlets the nib never connected from being disposed.
            if (btnBack != null)
            {
                btnBack.Dispose();
                btnBack = null;
            }

            if (cooldownDropdown != null)
            {
                cooldownDropdown.Dispose();
                cooldownDropdown = null;
            }

            if (cooldownHoursLbl != null)
            {
                cooldownHoursLbl.Dispose();
                cooldownHoursLbl = null;
            }

            if (cooldownHoursTF != null)
            {
                cooldownHoursTF.Dispose();
                cooldownHoursTF = null;
            }

            if (cooldownMinsLbl != null)
            {
                cooldownMinsLbl.Dispose();
                cooldownMinsLbl = null;
            }

            if (cooldownMinsTF != null)
            {
                cooldownMinsTF.Dispose();
                cooldownMinsTF = null;
            }

            if (cooldownSecLbl != null)
            {
                cooldownSecLbl.Dispose();
                cooldownSecLbl = null;
            }

            if (cooldownSecTF != null)
            {
                cooldownSecTF.Dispose();
                cooldownSecTF = null;
            }

            if (coolDownTimeView != null)
            {
                coolDownTimeView.Dispose();
                coolDownTimeView = null;
            }

            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }

            if (repetitionsDataTextField != null)
            {
                repetitionsDataTextField.Dispose();
                repetitionsDataTextField = null;
            }

            if (repetitionslbl != null)
            {
                repetitionslbl.Dispose();
                repetitionslbl = null;
            }

            if (segment1Dropdown != null)
            {
                segment1Dropdown.Dispose();
                segment1Dropdown = null;
            }

            if (Segment1HoursLbl != null)
            {
                Segment1HoursLbl.Dispose();
                Segment1HoursLbl = null;
            }

            if (Segment1HoursTF != null)
            {
                Segment1HoursTF.Dispose();
                Segment1HoursTF = null;
            }

            if (Segment1MilesLbl != null)
            {
                Segment1MilesLbl.Dispose();
                Segment1MilesLbl = null;
            }

            if (Segment1MilesTF != null)
            {
                Segment1MilesTF.Dispose();
                Segment1MilesTF = null;
            }

            if (Segment1MinsLbl != null)
            {
                Segment1MinsLbl.Dispose();
                Segment1MinsLbl = null;
            }

            if (Segment1MinsTF != null)
            {
                Segment1MinsTF.Dispose();
                Segment1MinsTF = null;
            }

            if (Segment1MiView != null)
            {
                Segment1MiView.Dispose();
                Segment1MiView = null;
            }

            if (Segment1SecLbl != null)
            {
                Segment1SecLbl.Dispose();
                Segment1SecLbl = null;
            }

            if (Segment1SecTF != null)
            {
                Segment1SecTF.Dispose();
                Segment1SecTF = null;
            }

            if (Segment1TimeView != null)
            {
                Segment1TimeView.Dispose();
                Segment1TimeView = null;
            }

            if (segment2Dropdown != null)
            {
                segment2Dropdown.Dispose();
                segment2Dropdown = null;
            }

            if (Segment2HoursLbl != null)
            {
                Segment2HoursLbl.Dispose();
                Segment2HoursLbl = null;
            }

            if (Segment2HoursTF != null)
            {
                Segment2HoursTF.Dispose();
                Segment2HoursTF = null;
            }

            if (Segment2MilesLbl != null)
            {
                Segment2MilesLbl.Dispose();
                Segment2MilesLbl = null;
            }

            if (Segment2MilesTF != null)
            {
                Segment2MilesTF.Dispose();
                Segment2MilesTF = null;
            }

            if (Segment2MinsLbl != null)
            {
                Segment2MinsLbl.Dispose();
                Segment2MinsLbl = null;
            }

            if (Segment2MinsTF != null)
            {
                Segment2MinsTF.Dispose();
                Segment2MinsTF = null;
            }

            if (Segment2MiView != null)
            {
                Segment2MiView.Dispose();
                Segment2MiView = null;
            }

            if (Segment2SecLbl != null)
            {
                Segment2SecLbl.Dispose();
                Segment2SecLbl = null;
            }

            if (Segment2SecTF != null)
            {
                Segment2SecTF.Dispose();
                Segment2SecTF = null;
            }

            if (Segment2TimeView != null)
            {
                Segment2TimeView.Dispose();
                Segment2TimeView = null;
            }

            if (warmUpDropdown != null)
            {
                warmUpDropdown.Dispose();
                warmUpDropdown = null;
            }

            if (warmUpHoursLbl != null)
            {
                warmUpHoursLbl.Dispose();
                warmUpHoursLbl = null;
            }

            if (warmUpHoursTF != null)
            {
                warmUpHoursTF.Dispose();
                warmUpHoursTF = null;
            }

            if (warmUpMinsLbl != null)
            {
                warmUpMinsLbl.Dispose();
                warmUpMinsLbl = null;
            }

            if (warmUpMinsTF != null)
            {
                warmUpMinsTF.Dispose();
                warmUpMinsTF = null;
            }

            if (warmUpSecLbl != null)
            {
                warmUpSecLbl.Dispose();
                warmUpSecLbl = null;
            }

            if (warmUpSecTF != null)
            {
                warmUpSecTF.Dispose();
                warmUpSecTF = null;
            }

            if (warmupTimeView != null)
            {
                warmupTimeView.Dispose();
                warmupTimeView = null;
            }

            // The caption labels that ViewDidLoad fills from AppResources are released in the same
            // way as the bound controls.
            if (lblWarmup != null)
            {
                lblWarmup.Dispose();
                lblWarmup = null;
            }

            if (lblSegment1 != null)
            {
                lblSegment1.Dispose();
                lblSegment1 = null;
            }

            if (lblSegment2 != null)
            {
                lblSegment2.Dispose();
                lblSegment2 = null;
            }

            if (lblCooldown != null)
            {
                lblCooldown.Dispose();
                lblCooldown = null;
            }

            if (lblRepetations != null)
            {
                lblRepetations.Dispose();
                lblRepetations = null;
            }
        }
    }
}
