/*
 * A layout control that shows how much of a spending limit has been used. Callers set Limit and
 * LimitRemaining, and whenever either changes, LimitPropertyChanged derives the spent amount,
 * fills the AmountSpent and LimitDescription labels, sets a rounded percentage on
 * ProgressBarControl and builds a spoken summary. That summary is assigned to AccessibilityName,
 * whose own change handler copies it into the control's semantic description. SectionTitle reaches
 * its label through a binding made in the constructor.
 */
using System;
using System.Globalization;
using System.Text;
using Microsoft.Maui.Controls;
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewControls.Common;
using DrameLix.Util;

namespace MobileApp.Shared.ViewControls.Profile
{
    public partial class ProfileLimitItemControl : StackLayout
    {
        public static readonly BindableProperty AccessibilityNameProperty = BindableProperty.Create(
            nameof(AccessibilityName), typeof(string), typeof(ProfileLimitItemControl), default(string),
            propertyChanged: AccessibilityNamePropertyChanged);

        public static readonly BindableProperty SectionTitleProperty = BindableProperty.Create(
            nameof(SectionTitle), typeof(string), typeof(ProfileLimitItemControl), default(string));

        /// <summary>
        /// Limit and LimitRemaining share one change handler, so the display refreshes after
        /// whichever of the two is set last, in either order.
        /// </summary>
        public static readonly BindableProperty LimitProperty = BindableProperty.Create(
            nameof(Limit), typeof(decimal?), typeof(ProfileLimitItemControl), default(decimal?),
            propertyChanged: LimitPropertyChanged);

        public static readonly BindableProperty LimitRemainingProperty = BindableProperty.Create(
            nameof(LimitRemaining), typeof(decimal?), typeof(ProfileLimitItemControl), default(decimal?),
            propertyChanged: LimitPropertyChanged);

        public string AccessibilityName
        {
            get { return (string)GetValue(AccessibilityNameProperty); }
            set { SetValue(AccessibilityNameProperty, value); }
        }

        public string SectionTitle
        {
            get { return (string)GetValue(SectionTitleProperty); }
            set { SetValue(SectionTitleProperty, value); }
        }

        public decimal? Limit
        {
            get { return (decimal?)GetValue(LimitProperty); }
            set { SetValue(LimitProperty, value); }
        }

        public decimal? LimitRemaining
        {
            get { return (decimal?)GetValue(LimitRemainingProperty); }
            set { SetValue(LimitRemainingProperty, value); }
        }

        public ProfileLimitItemControl()
        {
            InitializeComponent();

            // The binding uses the named label, so it has to follow InitializeComponent, which
            // creates the named elements.
            SectionTitleLabel.SetBinding(Label.TextProperty, new Binding { Source = this, Path = nameof(SectionTitle) });
        }

        private static void AccessibilityNamePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A value that is not a string, null included, is ignored, so the previous description
            // stays in place.
            if (bindable is not ProfileLimitItemControl control || newValue is not string value)
            {
                return;
            }

            SemanticProperties.SetDescription(control, value);
        }

        private static void LimitPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // Nothing is updated until both values are present and the remaining amount does not
            // exceed the limit, so the spent amount is never negative.
            if (bindable is not ProfileLimitItemControl control
                    || !control.Limit.HasValue
                    || !control.LimitRemaining.HasValue
                    || control.Limit.Value < control.LimitRemaining.Value)
            {
                return;
            }

            var limitSpent = control.Limit.Value - control.LimitRemaining.Value;
            control.AmountSpent.Text = AppResources.general_euro_sign + " " + UtilFormatting.FormatAmount(limitSpent);
            control.LimitDescription.Text = string.Format(AppResources.profile_limits_amount_left, UtilFormatting.FormatAmount(control.LimitRemaining.Value), UtilFormatting.FormatAmount(control.Limit.Value));

            // The percentage is spent over limit, for example a limit of 200 with 50 remaining
            // gives 150 / 200 * 100 = "75". A zero limit yields "0" instead of dividing by zero,
            // and decimal Math.Round rounds midpoints to even.
            control.ProgressBarControl.ProgressValue = control.Limit.Value > 0
                ? Math.Round(limitSpent / control.Limit.Value * 100).ToString(CultureInfo.InvariantCulture)
                : 0.ToString(CultureInfo.InvariantCulture);

            // The title and each text are followed by a line holding only a period, which splits
            // the spoken summary into separate phrases.
            var accessibilityName = new StringBuilder(control.SectionTitle);
            accessibilityName.AppendLine(".");
            accessibilityName.AppendLine(control.AmountSpent.Text);
            accessibilityName.AppendLine(".");
            accessibilityName.AppendLine(control.LimitDescription.Text);
            accessibilityName.AppendLine(".");
            accessibilityName.AppendLine(control.ProgressBarControl.ProgressValue);
            accessibilityName.AppendLine(".");

            // Setting this property triggers AccessibilityNamePropertyChanged, which applies the
            // summary as the semantic description.
            control.AccessibilityName = accessibilityName.ToString();
        }
    }
}
