// WARNING
//
// This file has been generated automatically by Xamarin Studio to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;

namespace CynoVex.Mac
{
	[Register ("TrainingPageViewController")]
	partial class TrainingPageViewController
	{
		[Outlet]
		AppKit.NSComboBox _editlinesPicker { get; set; }

		[Outlet]
		AppKit.NSComboBox _linesPicker { get; set; }

		[Outlet]
		AppKit.NSComboBox _onOffPicker { get; set; }

		[Outlet]
		AppKit.NSButton btnBack { get; set; }

		[Outlet]
		AppKit.NSTextField editLinesLabel { get; set; }

		[Outlet]
		AppKit.NSTextField lblTitle { get; set; }

		[Outlet]
		AppKit.NSLayoutConstraint lineLabelTopSpaceConstraint { get; set; }

		[Outlet]
		AppKit.NSTextField linesLabel { get; set; }

		[Outlet]
		AppKit.NSTextField onOffLabel { get; set; }

		[Outlet]
		AppKit.NSLayoutConstraint tableHeightConstraint { get; set; }

		[Outlet]
		AppKit.NSTableView tblWorkoutRunTrainingLines { get; set; }

		[Outlet]
		AppKit.NSTableView tblWorkoutsRunTrainigPages { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (_editlinesPicker != null) {
				_editlinesPicker.Dispose ();
				_editlinesPicker = null;
			}

			if (_linesPicker != null) {
				_linesPicker.Dispose ();
				_linesPicker = null;
			}

			if (_onOffPicker != null) {
				_onOffPicker.Dispose ();
				_onOffPicker = null;
			}

			if (btnBack != null) {
				btnBack.Dispose ();
				btnBack = null;
			}

			if (editLinesLabel != null) {
				editLinesLabel.Dispose ();
				editLinesLabel = null;
			}

			if (lblTitle != null) {
				lblTitle.Dispose ();
				lblTitle = null;
			}

			if (linesLabel != null) {
				linesLabel.Dispose ();
				linesLabel = null;
			}

			if (onOffLabel != null) {
				onOffLabel.Dispose ();
				onOffLabel = null;
			}

			if (tableHeightConstraint != null) {
				tableHeightConstraint.Dispose ();
				tableHeightConstraint = null;
			}

			if (tblWorkoutRunTrainingLines != null) {
				tblWorkoutRunTrainingLines.Dispose ();
				tblWorkoutRunTrainingLines = null;
			}

			if (tblWorkoutsRunTrainigPages != null) {
				tblWorkoutsRunTrainigPages.Dispose ();
				tblWorkoutsRunTrainigPages = null;
			}

			if (lineLabelTopSpaceConstraint != null) {
				lineLabelTopSpaceConstraint.Dispose ();
				lineLabelTopSpaceConstraint = null;
			}
		}
	}
}
