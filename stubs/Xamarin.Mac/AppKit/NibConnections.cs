// Stand-in for the action connections, tags, layout constants and starting hidden state the missing nibs held: a button outlet
// of the owner that a nib connected to one of the owner's [Action] methods sends it when clicked, with the
// tag the nib gave; the outlets a nib started hidden start hidden.
using System;
using System.Collections.Generic;
using System.Reflection;
using Foundation;

namespace AppKit
{
    internal static class NibConnections
    {
        // selector -> outlet that sends it (the setup pages' radio buttons and drop-down buttons)
        static readonly Dictionary<string, string> senders = new Dictionary<string, string>
        {
            { "btnDropDownClicked:", "_btnDropDown" },
            { "btnImperialSelected:", "_btnImperial" },
            { "btnMetricSelected:", "_btnMetric" },
            { "btnCustomSelected:", "_btnCustom" },
            { "btnMaleSelected:", "_btnMale" },
            { "btnFemaleSelected:", "_btnFemale" },
            { "btn12hSelected:", "_btn12h" },
            { "btn24hSelected:", "_btn24h" },
            { "btnHourDropDownClicked:", "_btnHourDropDown" },
            { "btnMinuteDropDownClicked:", "_btnMinDropDown" },
            { "btnSecondDropDownClicked:", "_btnSecDropDown" },
            { "btnMeridianDropDownClicked:", "_btnMeridianDropDown" },
            { "btnMonthDropDownClicked:", "_btnMnthDropDown" },
            { "btnDateDropDownClicked:", "_btnDayDropDown" },
            { "btnYearDropDownClicked:", "_btnYearDropDown" },
            { "btnXaxisDropDownClicked:", "_btnXaxisDropDown" },
            { "btnYaxisDropDownClicked:", "_btnYaxisDropDown" },
            { "ChartsGraphsAction:", "PaceOverTimeButton|PaceOverDistanceButton|SpeedOverTimeButton|SpeedOverDistanceButton|ElevaionOverTimeButton|ElevationOverDistanceButton" },
            { "changedGender:", "comboGender" },
            { "Dropdown_Activated:", "eatDropdown|drinkDropdown|paceDropdown|speedDropdown|distanceDropdown|timeDropdown|runWalkDropdown|bikeSpeedDropDown" },
            { "warmUpDropDownMethod:", "warmUpDropdown" },
            { "segment1DropDownMethod:", "segment1Dropdown" },
            { "segment2DropDownMethod:", "segment2Dropdown" },
            { "cooldownDropDownMethod:", "cooldownDropdown" },
            { "autoRunDropDownMethod:", "autoRunDropdown" },
            { "lapCompletionGoalDropdownMethod:", "lapCompletionGoalDropdown" },
        };

        // outlet -> tag (male 0 / female 1 as the gender, 12 h 0 / 24 h 1 as the time format)
        static readonly Dictionary<string, int> tags = new Dictionary<string, int>
        {
            { "_btnFemale", 1 },
            { "_btn24h", 1 },
            { "PaceOverTimeButton", 1 },
            { "PaceOverDistanceButton", 2 },
            { "SpeedOverTimeButton", 3 },
            { "SpeedOverDistanceButton", 4 },
            { "ElevaionOverTimeButton", 5 },
            { "ElevationOverDistanceButton", 6 },
            // the alerts page names each picker by its tag; the swim page's buttons lead by tag
            { "eatDropdown", 1 },
            { "drinkDropdown", 2 },
            { "paceDropdown", 3 },
            { "speedDropdown", 4 },
            { "distanceDropdown", 5 },
            { "timeDropdown", 6 },
            { "runWalkDropdown", 7 },
            { "bikeSpeedDropDown", 8 },
            { "distanceOutandBackCheckMarkButton", 9 },
            { "timeOutandBackCheckMarkButton", 10 },
            { "btnAutoLap", 1 },
            { "btnTraining", 2 },
        };

        // outlet -> the outlet of the view the nib put it in (the chart buttons are found by tag in GraphsView)
        static readonly Dictionary<string, string> superviews = new Dictionary<string, string>
        {
            { "PaceOverTimeButton", "GraphsView" },
            { "PaceOverDistanceButton", "GraphsView" },
            { "SpeedOverTimeButton", "GraphsView" },
            { "SpeedOverDistanceButton", "GraphsView" },
            { "ElevaionOverTimeButton", "GraphsView" },
            { "ElevationOverDistanceButton", "GraphsView" },
        };

        // layout constants the nib gave (the alarms page: each section 165, its custom-days row 45)
        static readonly Dictionary<string, float> constants = new Dictionary<string, float>
        {
            { "Alaram1CustomViewHeightConstraint", 165 },
            { "Alaram2CustomViewHeightConstraint", 165 },
            { "Alaram3CustomViewHeightConstraint", 165 },
            { "customView1HeightConstraint", 45 },
            { "customView2HeightConstraint", 45 },
            { "customView3HeightConstraint", 45 },
        };

        // outlets the nib started hidden (the create-password sheet's plain fields, shown by "Show password")
        static readonly string[] hidden = { "currentPasswordField", "password1Field", "password2Field" };

        internal static void Connect(NSObject owner)
        {
            if (owner == null)
                return;
            foreach (var name in hidden)
            {
                if (Outlet(owner, name) is NSView view)
                    view.Hidden = true;
            }
            foreach (var constant in constants)
            {
                if (Outlet(owner, constant.Key) is NSLayoutConstraint constraint)
                    constraint.Constant = constant.Value;
            }
            foreach (var tag in tags)
            {
                if (Outlet(owner, tag.Key) is NSControl tagged)
                    tagged.Tag = tag.Value;
            }
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = owner.GetType(); type != null && type != typeof(NSObject); type = type.BaseType)
            {
                foreach (var method in type.GetMethods(flags))
                {
                    var action = method.GetCustomAttribute<ActionAttribute>();
                    if (action == null || action.Selector == null || !senders.TryGetValue(action.Selector, out var outlets))
                        continue;
                    foreach (var outlet in outlets.Split('|'))
                    {
                        if (!(Outlet(owner, outlet) is NSControl control))
                            continue;
                        if (superviews.TryGetValue(outlet, out var superview) && Outlet(owner, superview) is NSView parent)
                            parent.AddSubview(control);
                        var target = method;
                        control.Activated += (sender, e) => target.Invoke(owner, new object[] { control });
                    }
                }
            }
        }

        static object Outlet(NSObject owner, string name)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var p = type.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                if (p != null && p.GetCustomAttribute<OutletAttribute>() != null)
                    return p.GetValue(owner);
            }
            return null;
        }
    }
}
