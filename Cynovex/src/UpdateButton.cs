/*
 * Bindable view model for one button's title, enabled state, type, status and visibility. Every
 * setter goes through SetProperty, which stores the value and raises a change notification when it
 * differs.
 */
using System;
using MvvmCross.Core.ViewModels;

namespace Cynovex
{
    public class UpdateButton : MvxViewModel
    {
        private string _title;
        /// <summary>
        /// These backing fields are public. Writing them directly skips SetProperty, so no change
        /// notification is raised.
        /// </summary>
        public bool _enableButton;
        public ButtonType _type;
        public ButtonStatus _status;
        private bool _hide;

        public string Title
        {
            get { return _title; }
            set { SetProperty (ref _title, value); }
        }

        public bool EnableButton
        {
            get { return _enableButton; }
            set { SetProperty (ref _enableButton, value); }           
        }

        public ButtonType Type
        {
            get { return this._type; }
            set { this.SetProperty <ButtonType>(ref this._type, value, "Type"); }
        }

        public ButtonStatus Status
        {
            get { return this._status; }
            set { this.SetProperty(ref this._status, value, "Status"); }
        }

        public bool Hide 
        {
            get { return _hide; }

            set { SetProperty(ref _hide, value, "Hide"); }
        }
    }
}
