/*
 * Draws one menu row with an optional icon box followed by the entry text, all sized from the menu
 * list design style. The constructor builds the layout once. OnBindingContextChanged then fills it
 * for each MenuEntry: it loads or hides the icon and adds the entry's indentation. When the
 * current menu selection is at position 0, it also marks the first row selected and registers the
 * cell as MenuPage.LastSelectedCell. SetSelected and SetUnselected swap the icon and row
 * background colours on every platform except UWP. On UWP the row background comes from the
 * CellBackgroundColor binding.
 */
using System;
using Xamarin.Essentials;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using Xamarin.Forms;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Helper;
using MobileApp.Ui.Pages;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using MvvmHelpers;
using MobileApp.Ui.Container;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using FFImageLoading.Forms;
using MobileApp.Common.Enums;

namespace MobileApp.Ui.Navigation
{
    public class MenuEntryCell:ViewCell
    {
        private LabelViewMenuDefault label;
        private ContentView image;

        private StackLayoutDefault viewLayout;

        public MenuEntryCell()
        {
            DesignStyle designStyle = LogicState.CurrentDataContent.DesignStyleSafe();

            label = new LabelViewMenuDefault(designStyle.PageDefault)
            {
                HeightRequest = designStyle.MenuList.RowHeightPlatform,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            // The label text is bound to the Text property of the bound MenuEntry.
            label.Label.SetBinding(Label.TextProperty, new Binding("Text"));
            label.Label.HeightRequest = designStyle.MenuList.RowHeightPlatform;
            label.Label.VerticalTextAlignment = TextAlignment.Center;
            label.Label.VerticalOptions = LayoutOptions.FillAndExpand;
            label.Label.HorizontalOptions = LayoutOptions.FillAndExpand;


            UiHelper.ApplyFontFamily(label.Label, designStyle.MenuCommon.ItemTitleFont);

            // Padding is applied only when the style defines it, using the platform-specific
            // value.
            if (designStyle.MenuList.ItemTextPadding != null)
            {
                label.Margin = designStyle.MenuList.ItemTextPaddingPlatform;
            }

            // The icon box starts as a square with sides equal to the row height. The image inside
            // is cached for LogicConstants.ImageCacheForIconTimeSpan.
            image = new ContentView()
            {
                Margin = 0,
                Padding = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = designStyle.MenuList.RowHeightPlatform,
                HeightRequest = designStyle.MenuList.RowHeightPlatform,
                Content = new ImageDefault
                {
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    WidthRequest = designStyle.MenuList.RowHeightPlatform,
                    HeightRequest = designStyle.MenuList.RowHeightPlatform,
                    CacheDuration = LogicConstants.ImageCacheForIconTimeSpan
                }
            };

            // On iOS the icon background is a fixed style colour. Other platforms bind it to
            // IconBackgroundColor on the MenuEntry.
            if (Device.RuntimePlatform == Device.iOS)
            {
                image.BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.MenuCommon.ItemIconBackgroundColor);
            }
            else
            {
                image.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IconBackgroundColor"));
            }



            // The thumbnail padding becomes the box margin and is also subtracted from the box
            // size, so the box plus its margin still fills one row. For example, a row height of
            // 44 with left and right padding of 4 gives a width of 36.
            if (designStyle.MenuList.ItemThumbnailPadding != null)
            {
                image.Margin = designStyle.MenuList.ItemThumbnailPaddingPlatform;
                image.WidthRequest = image.WidthRequest - designStyle.MenuList.ItemThumbnailPaddingPlatform.Left;
                image.WidthRequest = image.WidthRequest - designStyle.MenuList.ItemThumbnailPaddingPlatform.Right;
                image.HeightRequest = image.HeightRequest - designStyle.MenuList.ItemThumbnailPaddingPlatform.Top;
                image.HeightRequest = image.HeightRequest - designStyle.MenuList.ItemThumbnailPaddingPlatform.Bottom;
            }

            viewLayout = new StackLayoutDefault()
            {
                HeightRequest = designStyle.MenuList.RowHeightPlatform,
                Orientation = StackOrientation.Horizontal,

                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    image,label
                }
            };


            if (designStyle.MenuList.ItemPadding != null)
            {
                viewLayout.Padding = designStyle.MenuList.ItemPaddingPlatform;
            }

            // Outside UWP the row colour is fixed here and later changed by SetSelected and
            // SetUnselected. On UWP it is bound to CellBackgroundColor instead.
            if (Device.RuntimePlatform != Device.UWP)
            {
                viewLayout.BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.MenuCommon.ItemBackgroundColor);
            }
            else
            {
                viewLayout.SetBinding(VisualElement.BackgroundColorProperty, new Binding("CellBackgroundColor"));

            }

            View = viewLayout;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            MenuEntry menuEntry = this.BindingContext as MenuEntry;
            if (menuEntry == null)
                return;

            if (!String.IsNullOrEmpty(menuEntry.Icon))
            {
                // The icon is loaded into the cached image inside the box, using the path built by
                // ExternalApi.PictureAbsolutePath. The box is hidden when the entry has no icon.
                UiHelper.DefineImageSource(menuEntry.Icon, ExternalApi.PictureAbsolutePath(menuEntry.Icon), image.Content as CachedImage);
                image.IsVisible = true;
            }
            else
            {
                image.IsVisible = false;

            }

            // The indentation is added to whatever left padding the layout has at that moment. For
            // example, 8 plus an IndentedMargin of 16 gives 24.
            if (menuEntry.IndentedMargin != 0)
            {
                viewLayout.Padding = new Thickness(viewLayout.Padding.Left + menuEntry.IndentedMargin, viewLayout.Padding.Top, viewLayout.Padding.Right, viewLayout.Padding.Bottom);
            }

            //if it is the first cell, set it as selected background
            if (Device.RuntimePlatform != Device.UWP)
                if (menuEntry.Position == 0)
                    if (NavigationState.MenuSelection.CurrentMenuEntrySelected != null)
                        if (NavigationState.MenuSelection.CurrentMenuEntrySelected.Position == 0)
                        {
                            // Stores this cell in MenuPage's static LastSelectedCell field before
                            // it is highlighted.
                            MenuPage.LastSelectedCell = this;
                            SetSelected();
                        }
        }

        /// <summary>
        /// Applies the selected colours from the current design style. It does nothing on UWP.
        /// </summary>
        public void SetSelected()
        {
            //is not UWP
            if (Device.RuntimePlatform != Device.UWP)
            {
                DesignStyle designStyle = LogicState.CurrentDataContent.DesignStyleSafe();

                image.BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.MenuCommon.ItemIconSelectedBackgroundColor);
                viewLayout.BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.MenuCommon.ItemSelectedBackgroundColor);
            }
        }

        /// <summary>
        /// Restores the normal icon and row colours from the current design style. It does nothing
        /// on UWP.
        /// </summary>
        public void SetUnselected()
        {
            //is not UWP
            if (Device.RuntimePlatform != Device.UWP)
            {
                DesignStyle designStyle = LogicState.CurrentDataContent.DesignStyleSafe();

                image.BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.MenuCommon.ItemIconBackgroundColor);
                viewLayout.BackgroundColor = DesignStyleHelper.ConvertFromHex(designStyle.MenuCommon.ItemBackgroundColor);
            }
        }
    }
}
