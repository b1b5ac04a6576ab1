/*
 * Shows a SegmentedButtons element as an Android RadioGroup of equal-width radio buttons, one per
 * segment, and keeps the checked button and the element's SelectedSegment in step in both
 * directions. SetSegments rebuilds all buttons from Element.Segments and then marks the selected
 * one. A user tap reaches RadioGroup_CheckedChange, which writes the tapped index back to the
 * element. A SelectedSegment change on the element comes back through OnElementPropertyChanged,
 * which checks the matching button with the handler detached and then calls SendValueChanged.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using NV.Xamarin.Forms.Controls;
using Xamarin.Forms.Platform.Android;

namespace MobileApp.Droid.Renderers
{
    public class SegmentedButtonsRenderer : ViewRenderer<SegmentedButtons, RadioGroup>
    {
        private readonly Context _context;
        private RadioGroup _radioGroup;

        public SegmentedButtonsRenderer(Context context) : base(context)
        {
            _context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SegmentedButtons> e)
        {
            base.OnElementChanged(e);
            // Set when the buttons were just built during creation, so they are not built a second
            // time when the new element is connected below.
            var setSegmentsOnConnect = false;

            if (Control == null)
            {
                var inflator = LayoutInflater.From(_context);
                _radioGroup = (RadioGroup)inflator.Inflate(Resource.Layout.segmented_radio_group, null);
                SetSegments(inflator);
                setSegmentsOnConnect = true;
                SetNativeControl(_radioGroup);
            }

            // The handler is detached before the selection is cleared, so the old element gets no
            // callback from the clearing.
            if (e.OldElement != null && _radioGroup != null)
            {
                _radioGroup.CheckedChange -= RadioGroup_CheckedChange;
                _radioGroup.ClearCheck();
            }

            if (e.NewElement != null && _radioGroup != null)
            {
                if (!setSegmentsOnConnect)
                {
                    SetSegments();
                }

                // Attached only after the segments and selection are set, so building them does
                // not echo back to the element.
                _radioGroup.CheckedChange += RadioGroup_CheckedChange;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (_radioGroup == null || Element == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case nameof(Element.Segments):
                    SetSegments();
                    break;
                case nameof(Element.SelectedSegment):
                    SetSelectedSegment();
                    // SendValueChanged is called only on this path, after the native selection has
                    // been updated.
                    Element.SendValueChanged();
                    break;
                // Border changes replace the group's background only. The per-button backgrounds
                // are left as they are.
                case nameof(Element.BorderColor):
                case nameof(Element.ShowBorder):
                    _radioGroup?.SetBackground(CreateDrawable(Element));
                    break;
            }
        }

        private void SetSegments(LayoutInflater inflater = null)
        {
            var inflator = inflater ?? LayoutInflater.From(_context);
            _radioGroup.RemoveAllViews();

            for (var i = 0; i < Element.Segments.Count; i++)
            {
                var segment = Element.Segments[i];
                var childRadioButton = (RadioButton)inflator.Inflate(Resource.Layout.segmented_radio_button, null);
                childRadioButton.SetBackground(CreateDrawable(Element));
                // Width 0 with weight 1 gives every button an equal share of the group's width.
                childRadioButton.LayoutParameters = new RadioGroup.LayoutParams(0, RadioGroup.LayoutParams.MatchParent, 1f);

                childRadioButton.Text = segment.Label;

                // The first and last buttons get rounded-end backgrounds and the rest a centre
                // one. A single segment gets the left-rounded one because index 0 is tested first.
                if (i == 0)
                {
                    childRadioButton.SetBackgroundResource(Resource.Drawable.left_rounded_selector_boarder);
                }
                else if (i == Element.Segments.Count - 1)
                {
                    childRadioButton.SetBackgroundResource(Resource.Drawable.right_rounded_selector_boarder);
                }
                else
                {
                    childRadioButton.SetBackgroundResource(Resource.Drawable.center_selector_boarder);
                }

                childRadioButton.SetTextColor(ContextCompat.GetColorStateList(_context, Resource.Color.selector_segment));

                _radioGroup.AddView(childRadioButton);
            }

            // Passes false, so the CheckedChange handler is left as it is instead of being
            // detached and reattached.
            SetSelectedSegment(false);
        }

        private void SetSelectedSegment(bool detachListener = true)
        {
            if (_radioGroup == null)
            {
                return;
            }

            // Detaching while the check is set in code stops RadioGroup_CheckedChange from writing
            // the same index back to the element.
            if (detachListener)
            {
                _radioGroup.CheckedChange -= RadioGroup_CheckedChange;
            }

            // GetChildAt returns null for an index with no child, such as -1 or a value past the
            // last segment, and then every button is unchecked.
            if (_radioGroup.GetChildAt(Element.SelectedSegment) is RadioButton selectedButton)
            {
                selectedButton.Checked = true;
            }
            else
            {
                _radioGroup.ClearCheck();
            }

            if (detachListener)
            {
                _radioGroup.CheckedChange += RadioGroup_CheckedChange;
            }
        }

        /// <summary>
        /// With ShowBorder off the drawable is empty. Otherwise it has a 4-pixel stroke in
        /// BorderColor.
        /// </summary>
        private GradientDrawable CreateDrawable(SegmentedButtons castElement)
        {
            var drawable = new GradientDrawable();

            if (castElement.ShowBorder)
            {
                var borderColor = castElement.BorderColor.ToAndroid();
                drawable.SetStroke(4, borderColor);
            }

            return drawable;
        }

        private void RadioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            var rg = (RadioGroup)sender;
            // -1 means nothing is checked, as after ClearCheck, and it is not written to the
            // element.
            if (rg.CheckedRadioButtonId != -1)
            {
                var id = rg.CheckedRadioButtonId;
                var radioButton = rg.FindViewById(id);
                // The segment index is the button's position in the group, which matches
                // Element.Segments because SetSegments adds the buttons in order.
                var segmentIndex = rg.IndexOfChild(radioButton);

                Element.SelectedSegment = segmentIndex;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The handler is removed and the group is released before the base renderer is
            // disposed, and the field is nulled so a second Dispose skips this block.
            if (_radioGroup != null)
            {
                _radioGroup.CheckedChange -= RadioGroup_CheckedChange;
                _radioGroup.Dispose();
                _radioGroup = null;
            }

            try
            {
                base.Dispose(disposing);
            }
            catch (Exception)
            {
            }
        }
    }
}
