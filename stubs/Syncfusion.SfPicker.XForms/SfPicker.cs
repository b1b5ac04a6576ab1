// Stand-in for Syncfusion.Xamarin.SfPicker (assembly Syncfusion.SfPicker.XForms): an item picker, written from its callers.
// Inline (PickerMode.Default), or in Dialog mode while open, it shows its header, one tappable view per item (from OnPickerItemLoaded, else the item's text) and its footer.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfPicker.XForms
{
    public enum PickerMode
    {
        Default,
        Dialog
    }

    public class PickerViewEventArgs : EventArgs
    {
        public PickerViewEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }

        /// <summary>The view to show for the item; a handler may set it.</summary>
        public View View { get; set; }
    }

    public partial class SfPicker : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfPicker), null,
                propertyChanged: (b, o, n) => { ((SfPicker)b).SelectedIndex = -1; ((SfPicker)b).Render(); });

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfPicker), -1,
                propertyChanged: (b, o, n) => ((SfPicker)b).OnSelectedIndexChanged());

        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPicker), false,
                propertyChanged: (b, o, n) => ((SfPicker)b).Render());

        public event EventHandler<PickerViewEventArgs> OnPickerItemLoaded;

        /// <summary>
        /// HeaderText is a plain property here, not a bindable one as in Syncfusion's SfPicker. A
        /// binding cannot target it, and a new value shows only when Render runs again.
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// ItemHeight is also a plain property, and Render never reads it, so each item keeps its
        /// natural height. Syncfusion's picker sizes each item by this value.
        /// </summary>
        public double ItemHeight { get; set; }

        public Color SelectedItemTextColor
        {
            get { return (Color)GetValue(SelectedItemTextColorProperty); }
            set { SetValue(SelectedItemTextColorProperty, value); }
        }

        public Color UnSelectedItemTextColor
        {
            get { return (Color)GetValue(UnSelectedItemTextColorProperty); }
            set { SetValue(UnSelectedItemTextColorProperty, value); }
        }

        public double SelectedItemFontSize { get; set; }

        public double UnSelectedItemFontSize { get; set; }

        public bool ShowFooter { get; set; }

        public PickerMode PickerMode { get; set; }

        public View FooterView { get; set; }

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        private object[] Items()
        {
            return (ItemsSource as IEnumerable)?.Cast<object>().ToArray() ?? new object[0];
        }

        private void Render()
        {
            if (!IsOpen && PickerMode == PickerMode.Dialog)
            {
                Content = null;
                return;
            }

            var layout = new StackLayout();
            if (!string.IsNullOrEmpty(HeaderText))
            {
                layout.Children.Add(new Label { Text = HeaderText });
            }

            var items = Items();
            for (int i = 0; i < items.Length; i++)
            {
                var args = new PickerViewEventArgs(items[i]);
                OnPickerItemLoaded?.Invoke(this, args);
                var view = args.View ?? new Label { Text = (i == SelectedIndex ? "> " : string.Empty) + ItemText(items[i]) };
                int index = i;
                view.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedIndex = index) });
                layout.Children.Add(view);
            }

            if (ShowFooter && FooterView != null)
            {
                FooterView.Parent = null;
                layout.Children.Add(FooterView);
            }

            Content = layout;
        }
    }
}
