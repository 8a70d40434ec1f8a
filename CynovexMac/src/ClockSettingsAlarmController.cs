/*
 * Drives a macOS settings screen that edits three alarms held by an AlarmViewModel. ViewDidLoad
 * sets the localized text, fills each alarm's AM/PM, on/off, repeat and feedback combo boxes from
 * view-model lists, and hooks their Activated events so user choices are written back as indexes.
 * It then applies MvvmCross bindings and sizes each alarm's section from the current enable and
 * repeat values. After load, Handle_PropertyChanged keeps the section and custom-row height
 * constraints in step with later view-model changes. Every height change also goes through
 * setContentInsets, which adds a signed amount to the scroll view's bottom inset, and
 * ViewDidLayout copies the window height into the scroll area once.
 */
using System;
using System.Drawing;
using Foundation;
using AppKit;
using MvvmCross.Binding.BindingContext;
using Cynovex.Code.ViewModels.HomeModels.WatchSettings.Clock;
using ObjCRuntime;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Cynovex;

namespace CynoVex.Mac
{
    /// <summary>
    /// MvxViewFor ties this controller to AlarmViewModel for MvvmCross view lookup. Register
    /// exposes the class to the Objective-C runtime under the given name, so native loading can
    /// create it by that name.
    /// </summary>
    [MvxViewFor (typeof (AlarmViewModel))]
    [Register ("ClockSettingsAlarmController")]
    public class ClockSettingsAlarmController : BaseViewController
    {

        /// <summary>
        /// Typed copy of ViewModel, taken in ViewDidLoad. The Activated lambdas, the load-time
        /// sizing and Handle_PropertyChanged all read and write through this one reference, so it
        /// must be set before any of them run.
        /// </summary>
        AlarmViewModel currentViewModel;
        /// <summary>
        /// One-shot guard for ViewDidLayout. It stays false until the first layout pass has copied
        /// the window height, and it is never reset afterwards.
        /// </summary>
        bool isHeightSet;

        #region Constructors
        /// <summary>
        /// Used when the native side creates the object and passes in an existing handle. All three
        /// constructors end in Initialize, so any per-instance setup placed there runs whichever
        /// way the controller is created.
        /// </summary>
        public ClockSettingsAlarmController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }
        /// <summary>
        /// Called when the controller is decoded from an archive, for example while a nib or
        /// storyboard is being loaded.
        /// </summary>
        [Export ("initWithCoder:")]
        public ClockSettingsAlarmController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        /// <summary>
        /// Creates the controller from code and loads its view from the "ClockSettingsAlarm" nib in
        /// the main bundle.
        /// </summary>
        public ClockSettingsAlarmController () : base ("ClockSettingsAlarm", NSBundle.MainBundle)
        {
            Initialize ();
        }

        void Initialize ()
        {

        }
        #endregion

        /// <summary>
        /// Narrows the base view to the concrete ClockSettingsAlarm type; the cast throws if the
        /// loaded view is of another type.
        /// </summary>
        public new ClockSettingsAlarm View {
            get {
                return (ClockSettingsAlarm)base.View;
            }
        }

        /// <summary>
        /// All setup happens inside one try. An exception part-way is logged and leaves later
        /// pickers unfilled and later bindings unapplied; it is not rethrown.
        /// </summary>
        public override void ViewDidLoad ()
        {
            // Base setup runs first, before any outlet or the view model is touched in this
            // method.
            base.ViewDidLoad ();

            try {
                // This is null if the bound view model is not an AlarmViewModel. Every later use
                // would then throw and land in the catch.
                currentViewModel = ViewModel as AlarmViewModel;

                // The view is made layer-backed first. An AppKit view's Layer is null until
                // WantsLayer is set, so swapping these two lines would throw on the colour
                // assignment.
                View.WantsLayer = true;
                View.Layer.BackgroundColor = NSColor.White.CGColor;

                // The scroll view gets the same white layer background, using the same two-step
                // order.
                mainView.WantsLayer = true;
                mainView.Layer.BackgroundColor = NSColor.White.CGColor;

                // The Title binding applied near the end of this method later sets this same label
                // from the view model.
                _titleLabel.StringValue = AppResources.alarms;

                // The button suffix is alarm number (0-2) then weekday (0-6, Sunday first), and
                // the same scheme applies to the RepeatCustom properties bound below.
                repeatCustomCheckMarkButton00.Title = repeatCustomCheckMarkButton10.Title = repeatCustomCheckMarkButton20.Title = AppResources.Sun;
                // Chained assignments are evaluated right to left, so all three alarms' buttons
                // for one weekday end up with the same localized title.
                repeatCustomCheckMarkButton01.Title = repeatCustomCheckMarkButton11.Title = repeatCustomCheckMarkButton21.Title = AppResources.Mon;
                repeatCustomCheckMarkButton02.Title = repeatCustomCheckMarkButton12.Title = repeatCustomCheckMarkButton22.Title = AppResources.Tue;
                repeatCustomCheckMarkButton03.Title = repeatCustomCheckMarkButton13.Title = repeatCustomCheckMarkButton23.Title = AppResources.Wed;
                repeatCustomCheckMarkButton04.Title = repeatCustomCheckMarkButton14.Title = repeatCustomCheckMarkButton24.Title = AppResources.Thu;
                repeatCustomCheckMarkButton05.Title = repeatCustomCheckMarkButton15.Title = repeatCustomCheckMarkButton25.Title = AppResources.Fri;
                repeatCustomCheckMarkButton06.Title = repeatCustomCheckMarkButton16.Title = repeatCustomCheckMarkButton26.Title = AppResources.Sat;

                // The visible alarm numbers run from 1 to 3, while the weekday checkbox suffixes
                // count alarms from 0. The number is appended to the localized word after a single
                // space.
                alarm1Label.StringValue = AppResources.alarm + " " + "1";
                alarm1TimeLabel.StringValue = AppResources.time;
                alarm1RepeatLabel.StringValue = AppResources.Repeat;
                alarm1CustomLabel.StringValue = AppResources.Custom;
                alarm1FeedbackLabel.StringValue = AppResources.feedback;

                alarm2Label.StringValue = AppResources.alarm + " " + "2";
                alarm2TimeLabel.StringValue = AppResources.time;
                alarm2RepeatLabel.StringValue = AppResources.Repeat;
                alarm2CustomLabel.StringValue = AppResources.Custom;
                alarm2FeedbackLabel.StringValue = AppResources.feedback;

                alarm3Label.StringValue = AppResources.alarm + " " + "3";
                alarm3TimeLabel.StringValue = AppResources.time;
                alarm3RepeatLabel.StringValue = AppResources.Repeat;
                alarm3CustomLabel.StringValue = AppResources.Custom;
                alarm3FeedbackLabel.StringValue = AppResources.feedback;

                // These bindings have no For(), so each one targets the text field's default
                // MvvmCross binding property. Alarm 1 uses _txtTime, and alarms 2 and 3 use their
                // alarmNTime fields.
                this.CreateBinding(_txtTime).To((AlarmViewModel vm) => vm.Time1).Apply();
                this.CreateBinding(alarm2Time).To((AlarmViewModel vm) => vm.Time2).Apply();
                this.CreateBinding(alarm3Time).To((AlarmViewModel vm) => vm.Time3).Apply();

                // Each picker is emptied and then filled from the view model list in order, so a
                // picker's SelectedIndex is the same position in that list.
                time1MeridianPicker.RemoveAll();
                // Clearing first removes any items left from the designer, so each picker's list
                // matches the view-model list exactly and the index mapping holds.
                time2MeridianPicker.RemoveAll();
                time3MeridianPicker.RemoveAll();

                // A separate NSString is created for each combo box, so no item object is shared
                // between pickers. All three pickers receive the items in the same order.
                foreach (string s in currentViewModel.MeridianPickerData) {
                    time1MeridianPicker.Add(new NSString(s));
                    time2MeridianPicker.Add(new NSString(s));
                    time3MeridianPicker.Add(new NSString(s));
                }

                // The selection is made before the Activated handlers are attached, so setting the
                // initial value does not write back to the view model.
                time1MeridianPicker.SelectItem(currentViewModel.Meridian1SelectedIndex);
                // The stored index is passed straight to SelectItem. Nothing here checks it
                // against the number of items just added.
                time2MeridianPicker.SelectItem(currentViewModel.Meridian2SelectedIndex);
                time3MeridianPicker.SelectItem(currentViewModel.Meridian3SelectedIndex);

                // Activated fires on user choice; the native nint index is narrowed to int for the
                // view model. If nothing is selected, the index is -1 and is passed through as is.
                time1MeridianPicker.Activated += (object sender, EventArgs e) => {
                    // The cast narrows nint to int. Any index a combo box can return fits, because
                    // the item count comes from an in-memory list.
                    currentViewModel.Meridian1SelectedIndex = (int)time1MeridianPicker.SelectedIndex;
                };
                // Each lambda captures only its own picker and writes only its own alarm's
                // property, so choosing in one alarm never changes another.
                time2MeridianPicker.Activated += (object sender, EventArgs e) => {
                    currentViewModel.Meridian2SelectedIndex = (int)time2MeridianPicker.SelectedIndex;
                };
                time3MeridianPicker.Activated += (object sender, EventArgs e) => {
                    currentViewModel.Meridian3SelectedIndex = (int)time3MeridianPicker.SelectedIndex;
                };

                // The on/off pickers follow the same clear, fill, select and attach order, fed
                // from PickerData.
                time1OnOffPicker.RemoveAll();
                time2OnOffPicker.RemoveAll();
                time3OnOffPicker.RemoveAll();

                foreach (string s in currentViewModel.PickerData) {
                    time1OnOffPicker.Add(new NSString(s));
                    time2OnOffPicker.Add(new NSString(s));
                    time3OnOffPicker.Add(new NSString(s));
                }

                // These selections run before the handlers below are attached, so the initial
                // on/off values are not written back to the view model.
                time1OnOffPicker.SelectItem(currentViewModel.TimeOnOff1SelectedIndex);
                time2OnOffPicker.SelectItem(currentViewModel.TimeOnOff2SelectedIndex);
                time3OnOffPicker.SelectItem(currentViewModel.TimeOnOff3SelectedIndex);

                // Unlike the other pickers, the on/off pickers get no Enabled binding further
                // down. They therefore stay usable while their alarm is disabled.
                time1OnOffPicker.Activated += (object sender, EventArgs e) => {
                    currentViewModel.TimeOnOff1SelectedIndex = (int)time1OnOffPicker.SelectedIndex;
                };
                time2OnOffPicker.Activated += (object sender, EventArgs e) => {
                    currentViewModel.TimeOnOff2SelectedIndex = (int)time2OnOffPicker.SelectedIndex;
                };
                time3OnOffPicker.Activated += (object sender, EventArgs e) => {
                    currentViewModel.TimeOnOff3SelectedIndex = (int)time3OnOffPicker.SelectedIndex;
                };

                // Alarm 1's repeat and feedback pickers are named _repeatPicker and
                // _feedbackPicker. Alarms 2 and 3 use alarmN prefixes.
                _repeatPicker.RemoveAll();
                alarm2RepeatPicker.RemoveAll();
                alarm3RepeatPicker.RemoveAll();

                foreach (string s in currentViewModel.RepeatPickerData) {
                    _repeatPicker.Add(new NSString(s));
                    alarm2RepeatPicker.Add(new NSString(s));
                    alarm3RepeatPicker.Add(new NSString(s));
                }

                // The initial repeat selection shows the stored choice. The matching custom-row
                // sizing is done separately in the RepeatCustom checks further down.
                _repeatPicker.SelectItem(currentViewModel.Repeat1SelectedIndex);
                alarm2RepeatPicker.SelectItem(currentViewModel.Repeat2SelectedIndex);
                alarm3RepeatPicker.SelectItem(currentViewModel.Repeat3SelectedIndex);

                // Writing RepeatNSelectedIndex is what Handle_PropertyChanged reacts to. If the
                // view model raises PropertyChanged for the write, the custom weekday row of that
                // alarm is shown or hidden.
                _repeatPicker.Activated += (object sender, EventArgs e) => {
                    currentViewModel.Repeat1SelectedIndex = (int)_repeatPicker.SelectedIndex;
                };
                alarm2RepeatPicker.Activated += (object sender, EventArgs e) => {
                    currentViewModel.Repeat2SelectedIndex = (int)alarm2RepeatPicker.SelectedIndex;
                };
                alarm3RepeatPicker.Activated += (object sender, EventArgs e) => {
                    currentViewModel.Repeat3SelectedIndex = (int)alarm3RepeatPicker.SelectedIndex;
                };

                // Feedback pickers use the same clear, fill, select and attach sequence, fed from
                // FeedbackPickerData.
                _feedbackPicker.RemoveAll();
                alarm2FeedbackPicker.RemoveAll();
                alarm3FeedbackPicker.RemoveAll();

                foreach (string s in currentViewModel.FeedbackPickerData) {
                    _feedbackPicker.Add(new NSString(s));
                    alarm2FeedbackPicker.Add(new NSString(s));
                    alarm3FeedbackPicker.Add(new NSString(s));
                }

                _feedbackPicker.SelectItem(currentViewModel.Feedback1SelectedIndex);
                alarm2FeedbackPicker.SelectItem(currentViewModel.Feedback2SelectedIndex);
                alarm3FeedbackPicker.SelectItem(currentViewModel.Feedback3SelectedIndex);

                // The feedback choice only goes to the view model. No layout code in this class
                // reacts to FeedbackNSelectedIndex.
                _feedbackPicker.Activated += (object sender, EventArgs e) => {
                    currentViewModel.Feedback1SelectedIndex = (int)_feedbackPicker.SelectedIndex;
                };
                alarm2FeedbackPicker.Activated += (object sender, EventArgs e) => {
                    currentViewModel.Feedback2SelectedIndex = (int)alarm2FeedbackPicker.SelectedIndex;
                };
                alarm3FeedbackPicker.Activated += (object sender, EventArgs e) => {
                    currentViewModel.Feedback3SelectedIndex = (int)alarm3FeedbackPicker.SelectedIndex;
                };

                _txtTime.EditingEnded += (object sender, EventArgs e) => {

                };
                alarm2Time.EditingEnded += (object sender, EventArgs e) => {

                };
                alarm3Time.EditingEnded += (object sender, EventArgs e) => {

                };

                // The AM/PM pickers are only hidden and never shown again here, so visibility is
                // fixed at load.
                if (!currentViewModel.IsMeridianVisible) {
                    // When IsMeridianVisible is true, the pickers keep whatever Hidden state the
                    // nib gave them.
                    time1MeridianPicker.Hidden = true;
                    time2MeridianPicker.Hidden = true;
                    time3MeridianPicker.Hidden = true;
                }

                // Clicking the back button runs the view model's BackCommand through this binding.
                this.CreateBinding(backButton).To((AlarmViewModel vm) => vm.BackCommand).Apply();
                // Subscribed after the initial layout pass below is set up, so the handler only
                // reacts to later changes.
                currentViewModel.PropertyChanged += Handle_PropertyChanged;

                // At load the section comes from the layout with its custom row already counted.
                // When repeat is not index 2, the row's height is removed from the section first,
                // and only then is the row zeroed, so the subtraction still uses the real height.
                if (currentViewModel.Repeat1SelectedIndex != AlarmViewModel.RepeatCustom) {
                    // Worked example: a section laid out at 165 with a 45-point custom row becomes
                    // 120, and the row becomes 0. The inset is left unchanged in this branch,
                    // because the layout never counted the row in it.
                    Alaram1CustomViewHeightConstraint.Constant = Alaram1CustomViewHeightConstraint.Constant - customView1HeightConstraint.Constant;
                    customView1HeightConstraint.Constant = 0.0f;
                } else {
                    // The custom row stays visible, so the inset is grown to match; this uses the
                    // same 45 as the Repeat handler.
                    setContentInsets(45);
                }

                // Each alarm is checked on its own, and the inset calls add up. With all three
                // alarms on custom repeat, the bottom inset grows by 3 × 45 = 135 at load.
                if (currentViewModel.Repeat2SelectedIndex != AlarmViewModel.RepeatCustom) {
                    Alaram2CustomViewHeightConstraint.Constant = Alaram2CustomViewHeightConstraint.Constant - customView2HeightConstraint.Constant;
                    customView2HeightConstraint.Constant = 0.0f;
                } else {
                    setContentInsets(45);
                }
                if (currentViewModel.Repeat3SelectedIndex != AlarmViewModel.RepeatCustom) {
                    Alaram3CustomViewHeightConstraint.Constant = Alaram3CustomViewHeightConstraint.Constant - customView3HeightConstraint.Constant;
                    customView3HeightConstraint.Constant = 0.0f;
                } else {
                    setContentInsets(45);
                }

                // These checks run after the repeat adjustments above, so a disabled alarm ends
                // with its section at 0 regardless of custom repeat. The inset is reduced by 165
                // when the custom row would have shown and by 120 otherwise.
                if (!currentViewModel.EnableAlarm1) {
                    // The section is zeroed directly, whatever the repeat block above left in it.
                    // The custom-row constraint keeps its value, which the Repeat branch of
                    // Handle_PropertyChanged reads later.
                    Alaram1CustomViewHeightConstraint.Constant = 0.0f;

                    // Net load effect per disabled alarm: with custom repeat the inset got +45
                    // above and now −165, which nets −120. With any other repeat it gets −120
                    // alone. A disabled alarm therefore always nets −120 at load.
                    if (currentViewModel.Repeat1SelectedIndex == AlarmViewModel.RepeatCustom) {
                        setContentInsets(-165);
                    } else {
                        setContentInsets(-120);
                    }
                }
                // Alarm 2 follows the same rule, using its own section constraint and repeat
                // index.
                if (!currentViewModel.EnableAlarm2) {
                    Alaram2CustomViewHeightConstraint.Constant = 0.0f;

                    if (currentViewModel.Repeat2SelectedIndex == AlarmViewModel.RepeatCustom) {
                        setContentInsets(-165);
                    } else {
                        setContentInsets(-120);
                    }
                }
                // Alarm 3 follows the same rule. The three adjustments accumulate in the single
                // bottom inset.
                if (!currentViewModel.EnableAlarm3) {
                    Alaram3CustomViewHeightConstraint.Constant = 0.0f;

                    if (currentViewModel.Repeat3SelectedIndex == AlarmViewModel.RepeatCustom) {
                        setContentInsets(-165);
                    } else {
                        setContentInsets(-120);
                    }
                }

                // These bindings name the target property with the string "State" instead of an
                // expression, so a misspelling here is only found when the binding is applied. Row
                // 0 holds alarm 1's weekdays.
                this.CreateBinding(repeatCustomCheckMarkButton00).For("State").To((AlarmViewModel vm) => vm.RepeatCustom00).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton01).For("State").To((AlarmViewModel vm) => vm.RepeatCustom01).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton02).For("State").To((AlarmViewModel vm) => vm.RepeatCustom02).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton03).For("State").To((AlarmViewModel vm) => vm.RepeatCustom03).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton04).For("State").To((AlarmViewModel vm) => vm.RepeatCustom04).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton05).For("State").To((AlarmViewModel vm) => vm.RepeatCustom05).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton06).For("State").To((AlarmViewModel vm) => vm.RepeatCustom06).Apply();

                // Alarm 2's weekday checkboxes map to RepeatCustom10 through RepeatCustom16.
                this.CreateBinding(repeatCustomCheckMarkButton10).For("State").To((AlarmViewModel vm) => vm.RepeatCustom10).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton11).For("State").To((AlarmViewModel vm) => vm.RepeatCustom11).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton12).For("State").To((AlarmViewModel vm) => vm.RepeatCustom12).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton13).For("State").To((AlarmViewModel vm) => vm.RepeatCustom13).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton14).For("State").To((AlarmViewModel vm) => vm.RepeatCustom14).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton15).For("State").To((AlarmViewModel vm) => vm.RepeatCustom15).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton16).For("State").To((AlarmViewModel vm) => vm.RepeatCustom16).Apply();

                // Alarm 3's weekday checkboxes map to RepeatCustom20 through RepeatCustom26.
                this.CreateBinding(repeatCustomCheckMarkButton20).For("State").To((AlarmViewModel vm) => vm.RepeatCustom20).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton21).For("State").To((AlarmViewModel vm) => vm.RepeatCustom21).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton22).For("State").To((AlarmViewModel vm) => vm.RepeatCustom22).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton23).For("State").To((AlarmViewModel vm) => vm.RepeatCustom23).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton24).For("State").To((AlarmViewModel vm) => vm.RepeatCustom24).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton25).For("State").To((AlarmViewModel vm) => vm.RepeatCustom25).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton26).For("State").To((AlarmViewModel vm) => vm.RepeatCustom26).Apply();


                // Once applied, this replaces the localized title set at the top of the method
                // with the view model's Title.
                this.CreateBinding(_titleLabel).To((AlarmViewModel vm) => vm.Title).Apply();
                // While an alarm is disabled, its time field becomes read-only and its pickers and
                // weekday buttons are disabled through these bindings; no handler code does this.
                this.CreateBinding(_txtTime).For(o => o.Editable).To((AlarmViewModel vm) => vm.EnableAlarm1).Apply();
                // Alarm 1's AM/PM, repeat and feedback pickers follow EnableAlarm1 through their
                // Enabled property. A hidden AM/PM picker still has this binding.
                this.CreateBinding(time1MeridianPicker).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm1).Apply();
                this.CreateBinding(_repeatPicker).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm1).Apply();
                this.CreateBinding(_feedbackPicker).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm1).Apply();

                // Alarm 2's time field and pickers follow EnableAlarm2 in the same way.
                this.CreateBinding(alarm2Time).For(o => o.Editable).To((AlarmViewModel vm) => vm.EnableAlarm2).Apply();
                this.CreateBinding(time2MeridianPicker).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm2).Apply();
                this.CreateBinding(alarm2RepeatPicker).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm2).Apply();
                this.CreateBinding(alarm2FeedbackPicker).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm2).Apply();

                // Alarm 3's time field and pickers follow EnableAlarm3 in the same way.
                this.CreateBinding(alarm3Time).For(o => o.Editable).To((AlarmViewModel vm) => vm.EnableAlarm3).Apply();
                this.CreateBinding(time3MeridianPicker).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm3).Apply();
                this.CreateBinding(alarm3RepeatPicker).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm3).Apply();
                this.CreateBinding(alarm3FeedbackPicker).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm3).Apply();

                // Alarm 1's seven weekday checkboxes are enabled only while EnableAlarm1 is true,
                // matching the rest of its section.
                this.CreateBinding(repeatCustomCheckMarkButton00).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm1).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton01).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm1).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton02).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm1).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton03).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm1).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton04).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm1).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton05).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm1).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton06).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm1).Apply();

                // Alarm 2's weekday checkboxes follow EnableAlarm2.
                this.CreateBinding(repeatCustomCheckMarkButton10).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm2).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton11).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm2).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton12).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm2).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton13).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm2).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton14).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm2).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton15).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm2).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton16).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm2).Apply();


                // Alarm 3's weekday checkboxes follow EnableAlarm3.
                this.CreateBinding(repeatCustomCheckMarkButton20).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm3).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton21).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm3).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton22).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm3).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton23).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm3).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton24).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm3).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton25).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm3).Apply();
                this.CreateBinding(repeatCustomCheckMarkButton26).For(o => o.Enabled).To((AlarmViewModel vm) => vm.EnableAlarm3).Apply();
            } catch (Exception e) {

                // Failures are only logged, with the type name and stack trace, and the screen
                // stays open.
                Mvx.Resolve<ILoggerService> ().Debug (GetType().Name + e.StackTrace + e.ToString ());
            }

        }

        /// <summary>
        /// Keeps the layout in step with the view model. Turning an alarm on or off resizes its
        /// whole section, and picking repeat index 2 shows or hides the 45-point custom weekday row
        /// inside that section. Every size change is mirrored into the scroll inset with the same
        /// amount.
        /// </summary>
        void Handle_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A null PropertyName makes the first Equals call throw. That lands in the catch below
            // and skips every branch, so such an event changes no layout.
            try {
                // EnableAlarm1 and EnableAlarm2 are tested by separate ifs, while the EnableAlarm3
                // test starts the else-if chain for the repeat properties. Each event carries one
                // name, so at most one branch does any work.
                if (e.PropertyName.Equals ("EnableAlarm1")) {
                    // The section height is restored to a fixed value rather than to what it was
                    // before. 165 is the 120-point base section plus the 45-point custom row.
                    if (currentViewModel.EnableAlarm1) {
                        if (currentViewModel.Repeat1SelectedIndex == AlarmViewModel.RepeatCustom) {
                            // Worked example: an alarm disabled at load with custom repeat netted
                            // −120 on the inset, and enabling it adds 165, leaving +45. That is
                            // the same +45 an alarm enabled at load with custom repeat gets, so
                            // the running total agrees either way.
                            Alaram1CustomViewHeightConstraint.Constant = 165;
                            setContentInsets (165);
                        } else {
                            // This sets 120 without touching the custom-row constraint, which
                            // keeps the 0 it was given at load or by the Repeat branch. Without
                            // custom repeat, a disabled-at-load alarm goes from −120 to 0 on the
                            // inset.
                            Alaram1CustomViewHeightConstraint.Constant = 120;
                            setContentInsets (120);
                        }
                    } else {

                        // The section collapses to 0 whatever its height was, and the inset is
                        // reduced by the full expanded size.
                        Alaram1CustomViewHeightConstraint.Constant = 0;
                        if (currentViewModel.Repeat1SelectedIndex == AlarmViewModel.RepeatCustom) {
                            setContentInsets (-165);
                        } else {
                            setContentInsets (-120);
                        }
                    }
                } 

                // Alarm 2 uses the same fixed heights and inset amounts with its own section
                // constraint and repeat index.
                if (e.PropertyName.Equals ("EnableAlarm2")) {
                    if (currentViewModel.EnableAlarm2) {
                       
                        if (currentViewModel.Repeat2SelectedIndex == AlarmViewModel.RepeatCustom) {
                            Alaram2CustomViewHeightConstraint.Constant = 165;
                            setContentInsets (165);
                        } else {
                            Alaram2CustomViewHeightConstraint.Constant = 120;
                            setContentInsets (120);
                        }
                    } else {

                        Alaram2CustomViewHeightConstraint.Constant = 0;
                        if (currentViewModel.Repeat2SelectedIndex == AlarmViewModel.RepeatCustom) {
                            setContentInsets (-165);
                        } else {
                            setContentInsets (-120);
                        }
                    }
                } 

                // Alarm 3 uses the same rules. Its block also begins the chain that handles the
                // three repeat properties.
                if (e.PropertyName.Equals ("EnableAlarm3")) {
                    if (currentViewModel.EnableAlarm3) {
                       
                        if (currentViewModel.Repeat3SelectedIndex == AlarmViewModel.RepeatCustom) {
                            Alaram3CustomViewHeightConstraint.Constant = 165;
                            setContentInsets (165);
                        } else {
                            Alaram3CustomViewHeightConstraint.Constant = 120;
                            setContentInsets (120);
                        }
                    } else {

                        Alaram3CustomViewHeightConstraint.Constant = 0;
                        if (currentViewModel.Repeat3SelectedIndex == AlarmViewModel.RepeatCustom) {
                            setContentInsets (-165);
                        } else {
                            setContentInsets (-120);
                        }
                    }
                    
                }
                else if (e.PropertyName.Equals ("Repeat1SelectedIndex")) {
                    // Repeat index 2 is the value that shows the custom weekday row, matching the
                    // checks in ViewDidLoad.
                    if (currentViewModel.Repeat1SelectedIndex == AlarmViewModel.RepeatCustom) {
                        // The row height is set before it is added, so the section grows by
                        // exactly 45. For example, 120 becomes 165.
                        customView1HeightConstraint.Constant = 45.0f;

                        Alaram1CustomViewHeightConstraint.Constant = Alaram1CustomViewHeightConstraint.Constant + customView1HeightConstraint.Constant;

                        // The inset grows by the same 45 added to the section, so the scroll
                        // extent covers the newly shown row.
                        setContentInsets (45.0f);

                    } else if (customView1HeightConstraint.Constant != 0) {
                        // The row's current height is subtracted before the row is zeroed;
                        // reversing these two lines would subtract 0. For example, 165 - 45 gives
                        // 120.
                        Alaram1CustomViewHeightConstraint.Constant = Alaram1CustomViewHeightConstraint.Constant - customView1HeightConstraint.Constant;
                        customView1HeightConstraint.Constant = 0.0f;
                        // The inset shrinks by 45 only when the row was shown; a change between
                        // two other repeat choices leaves both as they are.
                        setContentInsets (-45.0f);
                    }
                } 

                else if (e.PropertyName.Equals ("Repeat2SelectedIndex")) {
                    // Alarm 2 mirrors the alarm 1 branch step for step, using the customView2 and
                    // Alaram2 constraints.
                    if (currentViewModel.Repeat2SelectedIndex == AlarmViewModel.RepeatCustom) {
                        customView2HeightConstraint.Constant = 45.0f;
                        Alaram2CustomViewHeightConstraint.Constant = Alaram2CustomViewHeightConstraint.Constant + customView2HeightConstraint.Constant;
                        setContentInsets (45.0f);
                    } else if (customView2HeightConstraint.Constant != 0) {
                        // The subtraction comes before zeroing for the same reason as alarm 1. For
                        // example, a 165 section drops back to 120.
                        Alaram2CustomViewHeightConstraint.Constant = Alaram2CustomViewHeightConstraint.Constant - customView2HeightConstraint.Constant;
                        customView2HeightConstraint.Constant = 0.0f;
                        setContentInsets (-45.0f);

                    }
                } 

                else if (e.PropertyName.Equals ("Repeat3SelectedIndex")) {
                    // Alarm 3 mirrors the same steps with the customView3 and Alaram3 constraints.
                    if (currentViewModel.Repeat3SelectedIndex == AlarmViewModel.RepeatCustom) {
                        customView3HeightConstraint.Constant = 45.0f;
                        Alaram3CustomViewHeightConstraint.Constant = Alaram3CustomViewHeightConstraint.Constant + customView3HeightConstraint.Constant;
                        setContentInsets (45.0f);

                    } else if (customView3HeightConstraint.Constant != 0) {
                        // Worked example for alarm 3: a row of 45 in a 165 section leaves 120,
                        // then the row is zeroed and the inset drops by 45.
                        Alaram3CustomViewHeightConstraint.Constant = Alaram3CustomViewHeightConstraint.Constant - customView3HeightConstraint.Constant;
                        customView3HeightConstraint.Constant = 0.0f;
                        setContentInsets (-45.0f);

                    }
                } 
            } catch (Exception ex) {
                // Failures are logged the same way as in ViewDidLoad. A constraint or inset change
                // made before the exception stays applied, and nothing is rolled back.
                Mvx.Resolve<ILoggerService> ().Debug (GetType().Name + ex.StackTrace + ex.ToString ());
            }

        }

        /// <summary>
        /// Shifts the scroll view's bottom inset by a signed delta rather than setting it, so the
        /// inset is a running total of every call. For example, starting at 0, a custom row shown
        /// (+45) and then an alarm switched off with plain repeat (-120) leaves the bottom inset at
        /// -75. Each grow must be paired with a shrink of the same size, or the scrollable extent
        /// drifts.
        /// </summary>
        public void setContentInsets (float size)
        {
            // Left, right and top insets are always reset to 0 here; only the bottom inset carries
            // state.
            var target = (float)((mainView.ContentInsets.Bottom) + size);
            // NSEdgeInsets takes top, left, bottom and right in that order, so the running total
            // goes in the third slot. The nfloat sum is narrowed to float before use.
            mainView.ContentInsets = new NSEdgeInsets (0, 0, target, 0);
        }

        /// <summary>
        /// The scroll area height is taken from the main window once, on the first layout pass;
        /// later window resizes do not update it.
        /// </summary>
        public override void ViewDidLayout ()
        {
            // Only the first pass copies the height. Every later pass goes straight to the base
            // call.
            if (!isHeightSet) {
                // The flag is set before the constraint changes. Changing a constraint requests
                // another layout pass, and that pass then skips this block instead of repeating
                // the assignment.
                isHeightSet = true;
                // This reads the application delegate's window directly, so it assumes that window
                // exists when the first layout happens.
                mainViewHeightConstraint.Constant = AppDelegate.appDelegate._window.Frame.Size.Height;
            }
            // Base handling runs on every layout pass, including the first one that set the
            // height.
            base.ViewDidLayout ();
        }

        /// <summary>
        /// Outlet properties are filled by the nib loader when the view loads. They are null before
        /// that and again after ReleaseDesignerOutlets.
        /// </summary>
        [Outlet]
        NSComboBox _feedbackPicker { get; set; }

        [Outlet]
        NSComboBox _repeatPicker { get; set; }

        [Outlet]
        NSTextField _titleLabel { get; set; }

        /// <summary>
        /// Alarm 1's time field. It is bound to Time1 and made read-only through EnableAlarm1.
        /// </summary>
        [Outlet]
        NSTextField _txtTime { get; set; }

        /// <summary>
        /// Height of alarm 1's whole section. It is set to 0, 120 or 165 when the enable flag
        /// changes, and moved by the custom-row height when repeat changes.
        /// </summary>
        [Outlet]
        NSLayoutConstraint Alaram1CustomViewHeightConstraint { get; set; }

        /// <summary>
        /// Section height for alarm 2, with the same values and rules as alarm 1.
        /// </summary>
        [Outlet]
        NSLayoutConstraint Alaram2CustomViewHeightConstraint { get; set; }

        /// <summary>
        /// Section height for alarm 3, with the same values and rules as alarm 1.
        /// </summary>
        [Outlet]
        NSLayoutConstraint Alaram3CustomViewHeightConstraint { get; set; }

        [Outlet]
        NSTextField alarm1CustomLabel { get; set; }

        [Outlet]
        NSTextField alarm1FeedbackLabel { get; set; }

        [Outlet]
        NSTextField alarm1Label { get; set; }

        [Outlet]
        NSTextField alarm1RepeatLabel { get; set; }

        [Outlet]
        NSTextField alarm1TimeLabel { get; set; }

        [Outlet]
        NSTextField alarm2CustomLabel { get; set; }

        [Outlet]
        NSTextField alarm2FeedbackLabel { get; set; }

        [Outlet]
        NSComboBox alarm2FeedbackPicker { get; set; }

        [Outlet]
        NSTextField alarm2Label { get; set; }

        [Outlet]
        NSTextField alarm2RepeatLabel { get; set; }

        [Outlet]
        NSComboBox alarm2RepeatPicker { get; set; }

        /// <summary>
        /// Alarm 2's time field, bound to Time2 and to EnableAlarm2 for editability.
        /// </summary>
        [Outlet]
        NSTextField alarm2Time { get; set; }

        [Outlet]
        NSTextField alarm2TimeLabel { get; set; }

        [Outlet]
        NSTextField alarm3CustomLabel { get; set; }

        [Outlet]
        NSTextField alarm3FeedbackLabel { get; set; }

        [Outlet]
        NSComboBox alarm3FeedbackPicker { get; set; }

        [Outlet]
        NSTextField alarm3Label { get; set; }

        [Outlet]
        NSTextField alarm3RepeatLabel { get; set; }

        [Outlet]
        NSComboBox alarm3RepeatPicker { get; set; }

        /// <summary>
        /// Alarm 3's time field, bound to Time3 and to EnableAlarm3 for editability.
        /// </summary>
        [Outlet]
        NSTextField alarm3Time { get; set; }

        [Outlet]
        NSTextField alarm3TimeLabel { get; set; }

        /// <summary>
        /// Back button whose click runs BackCommand through the binding set in ViewDidLoad.
        /// </summary>
        [Outlet]
        NSButton backButton { get; set; }

        /// <summary>
        /// Height of alarm 1's custom weekday row: 0 when hidden and 45 once shown by the Repeat
        /// branch. A non-zero value here is what that branch treats as "row currently shown".
        /// </summary>
        [Outlet]
        NSLayoutConstraint customView1HeightConstraint { get; set; }

        /// <summary>
        /// Custom-row height for alarm 2, with the same 0 or 45 rule.
        /// </summary>
        [Outlet]
        NSLayoutConstraint customView2HeightConstraint { get; set; }

        /// <summary>
        /// Custom-row height for alarm 3, with the same 0 or 45 rule.
        /// </summary>
        [Outlet]
        NSLayoutConstraint customView3HeightConstraint { get; set; }

        /// <summary>
        /// The scroll view whose ContentInsets.Bottom holds the running total kept by
        /// setContentInsets. Its layer background is set to white at load.
        /// </summary>
        [Outlet]
        NSScrollView mainView { get; set; }

        /// <summary>
        /// Set once, on the first layout pass, to the main window's height.
        /// </summary>
        [Outlet]
        NSLayoutConstraint mainViewHeightConstraint { get; set; }

        /// <summary>
        /// Alarm 1 Sunday checkbox. Its State is bound to RepeatCustom00 and its Enabled to
        /// EnableAlarm1.
        /// </summary>
        [Outlet]
        NSButton repeatCustomCheckMarkButton00 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton01 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton02 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton03 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton04 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton05 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton06 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton10 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton11 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton12 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton13 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton14 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton15 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton16 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton20 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton21 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton22 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton23 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton24 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton25 { get; set; }

        [Outlet]
        NSButton repeatCustomCheckMarkButton26 { get; set; }

        [Outlet]
        NSView scrollView { get; set; }

        [Outlet]
        NSLayoutConstraint scrollViewTopHeight { get; set; }

        /// <summary>
        /// AM/PM picker for alarm 1, filled from MeridianPickerData and hidden at load when
        /// IsMeridianVisible is false.
        /// </summary>
        [Outlet]
        NSComboBox time1MeridianPicker { get; set; }

        /// <summary>
        /// On/off picker for alarm 1, filled from PickerData and written back to
        /// TimeOnOff1SelectedIndex.
        /// </summary>
        [Outlet]
        NSComboBox time1OnOffPicker { get; set; }

        [Outlet]
        NSComboBox time2MeridianPicker { get; set; }

        [Outlet]
        NSComboBox time2OnOffPicker { get; set; }

        [Outlet]
        NSComboBox time3MeridianPicker { get; set; }

        [Outlet]
        NSComboBox time3OnOffPicker { get; set; }

        /// <summary>
        /// Each outlet is disposed and set to null, so a second call skips what was already
        /// released.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            // Dispose drops the managed wrapper's hold on the native object. Setting the property
            // to null keeps later code from reaching the disposed wrapper through it.
            if (_feedbackPicker != null) {
                _feedbackPicker.Dispose ();
                _feedbackPicker = null;
            }

            if (_repeatPicker != null) {
                _repeatPicker.Dispose ();
                _repeatPicker = null;
            }

            if (_titleLabel != null) {
                _titleLabel.Dispose ();
                _titleLabel = null;
            }

            if (_txtTime != null) {
                _txtTime.Dispose ();
                _txtTime = null;
            }

            // This block sits out of alphabetical order. Each block is independent, so the order
            // of release has no effect.
            if (mainViewHeightConstraint != null) {
                mainViewHeightConstraint.Dispose ();
                mainViewHeightConstraint = null;
            }

            // The section constraints are released like the views. Handle_PropertyChanged writes
            // to them, so any later layout change would find null here.
            if (Alaram1CustomViewHeightConstraint != null) {
                Alaram1CustomViewHeightConstraint.Dispose ();
                Alaram1CustomViewHeightConstraint = null;
            }

            if (Alaram2CustomViewHeightConstraint != null) {
                Alaram2CustomViewHeightConstraint.Dispose ();
                Alaram2CustomViewHeightConstraint = null;
            }

            if (Alaram3CustomViewHeightConstraint != null) {
                Alaram3CustomViewHeightConstraint.Dispose ();
                Alaram3CustomViewHeightConstraint = null;
            }

            if (alarm1CustomLabel != null) {
                alarm1CustomLabel.Dispose ();
                alarm1CustomLabel = null;
            }

            if (alarm1FeedbackLabel != null) {
                alarm1FeedbackLabel.Dispose ();
                alarm1FeedbackLabel = null;
            }

            if (alarm1Label != null) {
                alarm1Label.Dispose ();
                alarm1Label = null;
            }

            if (alarm1RepeatLabel != null) {
                alarm1RepeatLabel.Dispose ();
                alarm1RepeatLabel = null;
            }

            if (alarm1TimeLabel != null) {
                alarm1TimeLabel.Dispose ();
                alarm1TimeLabel = null;
            }

            if (alarm2CustomLabel != null) {
                alarm2CustomLabel.Dispose ();
                alarm2CustomLabel = null;
            }

            if (alarm2FeedbackLabel != null) {
                alarm2FeedbackLabel.Dispose ();
                alarm2FeedbackLabel = null;
            }

            if (alarm2FeedbackPicker != null) {
                alarm2FeedbackPicker.Dispose ();
                alarm2FeedbackPicker = null;
            }

            if (alarm2Label != null) {
                alarm2Label.Dispose ();
                alarm2Label = null;
            }

            if (alarm2RepeatLabel != null) {
                alarm2RepeatLabel.Dispose ();
                alarm2RepeatLabel = null;
            }

            if (alarm2RepeatPicker != null) {
                alarm2RepeatPicker.Dispose ();
                alarm2RepeatPicker = null;
            }

            if (alarm2Time != null) {
                alarm2Time.Dispose ();
                alarm2Time = null;
            }

            if (alarm2TimeLabel != null) {
                alarm2TimeLabel.Dispose ();
                alarm2TimeLabel = null;
            }

            if (alarm3CustomLabel != null) {
                alarm3CustomLabel.Dispose ();
                alarm3CustomLabel = null;
            }

            if (alarm3FeedbackLabel != null) {
                alarm3FeedbackLabel.Dispose ();
                alarm3FeedbackLabel = null;
            }

            if (alarm3FeedbackPicker != null) {
                alarm3FeedbackPicker.Dispose ();
                alarm3FeedbackPicker = null;
            }

            if (alarm3Label != null) {
                alarm3Label.Dispose ();
                alarm3Label = null;
            }

            if (alarm3RepeatLabel != null) {
                alarm3RepeatLabel.Dispose ();
                alarm3RepeatLabel = null;
            }

            if (alarm3RepeatPicker != null) {
                alarm3RepeatPicker.Dispose ();
                alarm3RepeatPicker = null;
            }

            if (alarm3Time != null) {
                alarm3Time.Dispose ();
                alarm3Time = null;
            }

            if (alarm3TimeLabel != null) {
                alarm3TimeLabel.Dispose ();
                alarm3TimeLabel = null;
            }

            if (backButton != null) {
                backButton.Dispose ();
                backButton = null;
            }

            // The custom-row constraints are read by the Repeat branches, which subtract their
            // value, so these need to outlive any view-model change that can still arrive.
            if (customView1HeightConstraint != null) {
                customView1HeightConstraint.Dispose ();
                customView1HeightConstraint = null;
            }

            if (customView2HeightConstraint != null) {
                customView2HeightConstraint.Dispose ();
                customView2HeightConstraint = null;
            }

            if (customView3HeightConstraint != null) {
                customView3HeightConstraint.Dispose ();
                customView3HeightConstraint = null;
            }

            // setContentInsets reads mainView on every call, so this release belongs after the
            // last layout change that can reach it.
            if (mainView != null) {
                mainView.Dispose ();
                mainView = null;
            }

            // Each of the twenty-one weekday checkboxes is released in its own block, in suffix
            // order.
            if (repeatCustomCheckMarkButton00 != null) {
                repeatCustomCheckMarkButton00.Dispose ();
                repeatCustomCheckMarkButton00 = null;
            }

            if (repeatCustomCheckMarkButton01 != null) {
                repeatCustomCheckMarkButton01.Dispose ();
                repeatCustomCheckMarkButton01 = null;
            }

            if (repeatCustomCheckMarkButton02 != null) {
                repeatCustomCheckMarkButton02.Dispose ();
                repeatCustomCheckMarkButton02 = null;
            }

            if (repeatCustomCheckMarkButton03 != null) {
                repeatCustomCheckMarkButton03.Dispose ();
                repeatCustomCheckMarkButton03 = null;
            }

            if (repeatCustomCheckMarkButton04 != null) {
                repeatCustomCheckMarkButton04.Dispose ();
                repeatCustomCheckMarkButton04 = null;
            }

            if (repeatCustomCheckMarkButton05 != null) {
                repeatCustomCheckMarkButton05.Dispose ();
                repeatCustomCheckMarkButton05 = null;
            }

            if (repeatCustomCheckMarkButton06 != null) {
                repeatCustomCheckMarkButton06.Dispose ();
                repeatCustomCheckMarkButton06 = null;
            }

            if (repeatCustomCheckMarkButton10 != null) {
                repeatCustomCheckMarkButton10.Dispose ();
                repeatCustomCheckMarkButton10 = null;
            }

            if (repeatCustomCheckMarkButton11 != null) {
                repeatCustomCheckMarkButton11.Dispose ();
                repeatCustomCheckMarkButton11 = null;
            }

            if (repeatCustomCheckMarkButton12 != null) {
                repeatCustomCheckMarkButton12.Dispose ();
                repeatCustomCheckMarkButton12 = null;
            }

            if (repeatCustomCheckMarkButton13 != null) {
                repeatCustomCheckMarkButton13.Dispose ();
                repeatCustomCheckMarkButton13 = null;
            }

            if (repeatCustomCheckMarkButton14 != null) {
                repeatCustomCheckMarkButton14.Dispose ();
                repeatCustomCheckMarkButton14 = null;
            }

            if (repeatCustomCheckMarkButton15 != null) {
                repeatCustomCheckMarkButton15.Dispose ();
                repeatCustomCheckMarkButton15 = null;
            }

            if (repeatCustomCheckMarkButton16 != null) {
                repeatCustomCheckMarkButton16.Dispose ();
                repeatCustomCheckMarkButton16 = null;
            }

            if (repeatCustomCheckMarkButton20 != null) {
                repeatCustomCheckMarkButton20.Dispose ();
                repeatCustomCheckMarkButton20 = null;
            }

            if (repeatCustomCheckMarkButton21 != null) {
                repeatCustomCheckMarkButton21.Dispose ();
                repeatCustomCheckMarkButton21 = null;
            }

            if (repeatCustomCheckMarkButton22 != null) {
                repeatCustomCheckMarkButton22.Dispose ();
                repeatCustomCheckMarkButton22 = null;
            }

            if (repeatCustomCheckMarkButton23 != null) {
                repeatCustomCheckMarkButton23.Dispose ();
                repeatCustomCheckMarkButton23 = null;
            }

            if (repeatCustomCheckMarkButton24 != null) {
                repeatCustomCheckMarkButton24.Dispose ();
                repeatCustomCheckMarkButton24 = null;
            }

            if (repeatCustomCheckMarkButton25 != null) {
                repeatCustomCheckMarkButton25.Dispose ();
                repeatCustomCheckMarkButton25 = null;
            }

            if (repeatCustomCheckMarkButton26 != null) {
                repeatCustomCheckMarkButton26.Dispose ();
                repeatCustomCheckMarkButton26 = null;
            }

            if (scrollView != null) {
                scrollView.Dispose ();
                scrollView = null;
            }

            if (scrollViewTopHeight != null) {
                scrollViewTopHeight.Dispose ();
                scrollViewTopHeight = null;
            }

            // The combo boxes still carry the Activated lambdas added in ViewDidLoad, and those
            // lambdas capture the controller's view-model reference.
            if (time1MeridianPicker != null) {
                time1MeridianPicker.Dispose ();
                time1MeridianPicker = null;
            }

            if (time1OnOffPicker != null) {
                time1OnOffPicker.Dispose ();
                time1OnOffPicker = null;
            }

            if (time2MeridianPicker != null) {
                time2MeridianPicker.Dispose ();
                time2MeridianPicker = null;
            }

            if (time2OnOffPicker != null) {
                time2OnOffPicker.Dispose ();
                time2OnOffPicker = null;
            }

            if (time3MeridianPicker != null) {
                time3MeridianPicker.Dispose ();
                time3MeridianPicker = null;
            }

            if (time3OnOffPicker != null) {
                time3OnOffPicker.Dispose ();
                time3OnOffPicker = null;
            }
        }
    }
}
