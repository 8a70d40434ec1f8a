/*
 * Runs the training page screen. ViewDidLoad binds the title, back button and on/off visibility to
 * TrainingPageViewModel, registers TrainingPageCellView on both tables, and gives both tables one
 * TrainingPagesTableViewSource bound to the model's line and page sources. It then fills three
 * combo boxes from the model's lists. The lines and on/off pickers write the chosen index into the
 * model and call Handle_PropertyChanged directly, the same handler that listens to the model's
 * PropertyChanged. That keeps the pickers, the lines table height and the edit-lines list in step
 * whichever side changes.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Cynovex;
using Cynovex.Code.DataModels;
using Cynovex.Code.ViewModels.HomeModels.Workouts;

namespace CynoVex.Mac
{
    [MvxViewForAttribute(typeof(TrainingPageViewModel))]
	public partial class TrainingPageViewController : BaseViewController
	{
		/// <summary>
		/// Holds ViewModel cast with as, so it is null when ViewModel is not a
		/// TrainingPageViewModel; other methods cast ViewModel again instead of using it.
		/// </summary>
		TrainingPageViewModel currentViewModel;

		public TrainingPageViewController (IntPtr handle) 
            : base (handle)
		{
			Initialize ();
		}

        [Export("initWithCoder:")]
		public TrainingPageViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public TrainingPageViewController () : base ("TrainingPageView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		/// <summary>
		/// Hides the base View and returns it cast to TrainingPageView.
		/// </summary>
		new public TrainingPageView View {
			get { return (TrainingPageView)base.View; }
		}

		public override void ViewDidLoad ()
		{
            // If any step throws, the exception is logged and every later step is skipped,
            // including the PropertyChanged subscription at the end.
            try
            {
    			base.ViewDidLoad ();

    			View.WantsLayer = true;
    			currentViewModel = ViewModel as TrainingPageViewModel;



    			linesLabel.StringValue = AppResources.lines;
    			editLinesLabel.StringValue = AppResources.Edit_Line;

    			var set = this.CreateBindingSet<TrainingPageViewController,TrainingPageViewModel>();             

    			set.Bind (lblTitle)
    				.To (vm => vm.ViewName);

    			set.Bind (btnBack)
    				.To (vm => vm.BackCommand);

    			// The label sits 6 points from the top when the view name contains the
    			// training_page_1 text, ignoring case, and 18 points otherwise.
    			if (((TrainingPageViewModel)ViewModel).ViewName.Contains (AppResources.training_page_1, StringComparison.OrdinalIgnoreCase))
    			{
    				lineLabelTopSpaceConstraint.Constant = 6;
    			} else
    			{
    				lineLabelTopSpaceConstraint.Constant = 18;
    			}

    			// The picker and its label share the OnOffHide binding, so they show and hide
    			// together.
    			set.Bind (_onOffPicker)
    				.For (x => x.Hidden)
    				.To (vm => vm.OnOffHide);

    			set.Bind (onOffLabel)
    				.For (x => x.Hidden)
    				.To (vm => vm.OnOffHide);

    			set.Apply ();
                
    			onOffLabel.StringValue = AppResources.turn_on_off;

                tblWorkoutsRunTrainigPages.WantsLayer = true;
                tblWorkoutsRunTrainigPages.Layer.BackgroundColor = NSColor.White.CGColor;
    			tblWorkoutsRunTrainigPages.RegisterNib (TrainingPageCellView.Nib, TrainingPageCellView.Key);

                tblWorkoutRunTrainingLines.WantsLayer = true;
                tblWorkoutRunTrainingLines.Layer.BackgroundColor = NSColor.White.CGColor;
    			tblWorkoutRunTrainingLines.RegisterNib (TrainingPageCellView.Nib, TrainingPageCellView.Key);

    			// One source object serves both tables and is given a reference to each table.
    			var trainingPagesTableViewSource = new TrainingPagesTableViewSource (tblWorkoutRunTrainingLines,tblWorkoutsRunTrainigPages, currentViewModel);

    			var sets = this.CreateBindingSet<TrainingPageViewController, TrainingPageViewModel>();
    			sets.Bind (trainingPagesTableViewSource).For (s => s.LineItemSource).To(vm => vm.LineItemsItemSource);            
    			sets.Bind (trainingPagesTableViewSource).For (s => s.PagesItemSource).To(vm => vm.TrainingPageItemSource);            
    			sets.Apply ();

    			tblWorkoutsRunTrainigPages.Source = trainingPagesTableViewSource;
    			tblWorkoutRunTrainingLines.Source = trainingPagesTableViewSource;

    			// Row selection on the lines table draws no system highlight; the cell view paints
    			// its own selection colour from the bound IsSelected.
    			tblWorkoutRunTrainingLines.SelectionHighlightStyle = NSTableViewSelectionHighlightStyle.None;

    			//picker
    			_linesPicker.RemoveAll ();

    			foreach (var item in currentViewModel.LinesSource)
    			{
    				_linesPicker.Add (new NSString (item.ToString ()));
    			}

    			_linesPicker.Activated += btnLines_Activated;
    			// A negative index means there is no selection, so the picker is left unselected.
    			if (currentViewModel.LinesSelectedIndex >= 0)
    			{
    				_linesPicker.SelectItem (currentViewModel.LinesSelectedIndex);
    			}

    			_onOffPicker.RemoveAll ();

    			foreach (var item in currentViewModel.PickerOnOff)
    			{
    				_onOffPicker.Add (new NSString (item));
    			}

    			_onOffPicker.Activated += btnonOff_Activated;



    			if (currentViewModel.OnOffIndex >= 0)
    			{
    				_onOffPicker.SelectItem (currentViewModel.OnOffIndex);
    			}

    			_editlinesPicker.RemoveAll ();

    			foreach (var item in currentViewModel.EditLinesSource)
    			{
    				_editlinesPicker.Add (new NSString (item.ToString ()));
    			}

    			_editlinesPicker.Activated += btnEditLines_Activated;
    			// The Count check also skips selection when EditLinesSource gave no items.
    			if (currentViewModel.EditLineSelectedIndex >= 0 && _editlinesPicker.Count > 0)
    			{
    				_editlinesPicker.SelectItem (currentViewModel.EditLineSelectedIndex);
    			}
                
    			// Each visible line takes 42 points, for LinesSelectedIndex + 1 rows: index 2
    			// gives 3 × 42 = 126, and index -1 gives 0.
    			tableHeightConstraint.Constant = (nfloat)((currentViewModel.LinesSelectedIndex + 1) * 42);
    						
    			((MvxNotifyPropertyChanged)ViewModel).PropertyChanged += Handle_PropertyChanged;

            }catch(Exception e){

                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + e.StackTrace + e.ToString());

            }
            
		}

		void Handle_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
            try
            {
                // A change in line count resizes the table, reselects the lines picker, and
                // rebuilds the edit-lines list from a fresh read of EditLinesSource.
                if (e.PropertyName.Equals("LinesSelectedIndex"))
                {
                    tableHeightConstraint.Constant = (nfloat)((currentViewModel.LinesSelectedIndex + 1) * 42);
                    _linesPicker.SelectItem(currentViewModel.LinesSelectedIndex);

                    _editlinesPicker.RemoveAll();
                    foreach (var item in ((TrainingPageViewModel)ViewModel).EditLinesSource)
                    {
                        _editlinesPicker.Add(new NSString(item.ToString()));
                    }

                    if (((TrainingPageViewModel)ViewModel).EditLineSelectedIndex >= 0 && _editlinesPicker.Count > 0)
                    {
                        _editlinesPicker.SelectItem(((TrainingPageViewModel)ViewModel).EditLineSelectedIndex);
                    }
                }

                if (e.PropertyName.Equals("EditLineSelectedIndex"))
                {
                    if (((TrainingPageViewModel)ViewModel).EditLineSelectedIndex >= 0 && _editlinesPicker.Count > 0)
                    {
                        _editlinesPicker.SelectItem(((TrainingPageViewModel)ViewModel).EditLineSelectedIndex);
                    }
                }

                // SetOnOff on the data context runs only for a non-negative index, after the
                // picker shows that index.
                if (e.PropertyName.Equals("OnOffIndex"))
                {
                    if (((TrainingPageViewModel)ViewModel).OnOffIndex >= 0)
                    {
                        if (_onOffPicker.Count > 0)
                        {
                            _onOffPicker.SelectItem(((TrainingPageViewModel)ViewModel).OnOffIndex);
                        }
                        ((TrainingPageViewModel)DataContext).SetOnOff();
                    }
                }

            }catch(Exception exception){
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + exception.StackTrace + exception.ToString());
            }

		}

		void btnLines_Activated (object sender, EventArgs e)
		{
            try{
                // The picker index goes into the model and SetLines runs. The handler is then
                // called directly so the table height and edit-lines list update at once.
                currentViewModel.LinesSelectedIndex = (int)_linesPicker.SelectedIndex;
    			currentViewModel.SetLines ();

    			Handle_PropertyChanged (this, new System.ComponentModel.PropertyChangedEventArgs ("LinesSelectedIndex"));
            }catch(Exception exception){
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + exception.StackTrace + exception.ToString());
            }
		}

		void btnEditLines_Activated (object sender, EventArgs e)
		{
			// The chosen edit-line index goes straight to SelectLineItem. Unlike the lines
			// handler, an exception here is not caught.
			currentViewModel.SelectLineItem ((int)_editlinesPicker.SelectedIndex);
		}

		void btnonOff_Activated (object sender, EventArgs e)
		{
			// SelectedIndex is -1 when nothing is chosen, and the handler then skips SetOnOff.
			currentViewModel.OnOffIndex = (int)_onOffPicker.SelectedIndex;           
			Handle_PropertyChanged (this, new System.ComponentModel.PropertyChangedEventArgs ("OnOffIndex"));
		}
	}
}
