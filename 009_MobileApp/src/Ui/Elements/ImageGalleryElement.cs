/*
 * Turns a page element's child images into a swipeable carousel sized by the page's design style.
 * Each child becomes an ImageContainer holding a cropped image URL, and the carousel's item
 * template binds an Image to that URL. When the gallery element enables the single image viewer,
 * tapping an image pushes a zoom page. With more than one child, the carousel also gets peeking
 * neighbours, snapping and a dot indicator laid over a strip at the bottom of the same grid cell.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Converters;
using MobileApp.Common.ApiContainer;
using MobileApp.Logic;
using MobileApp.Logic.Services;
using MobileApp.Ui.Containers;
using MobileApp.Ui.Helpers;
using MobileApp.Ui.Navigation;
using MobileApp.Ui.Pages;

namespace MobileApp.Ui.Elements
{
	public class ImageGalleryElement : ContentView
	{
		/// <summary>
		/// Used in three places: as the carousel's peek inset, subtracted from the gallery height
		/// to size each image, and, minus 4, as the height of the indicator strip; a 300 high
		/// gallery gives 280 high images and a 16 high strip.
		/// </summary>
		private const int PeekAreaInsetsHeight = 20;
		private INavigation navigation;
		private DataContentPageElement element;
		private DesignStylePage designStylePage;

		public ImageGalleryElement(INavigation navigation, IViewElementParent parent, DataContentPageElement element)
		{
			ArgumentNullException.ThrowIfNull(element, nameof(element));

			this.navigation = navigation;
			this.element = element;

			designStylePage = element.DesignStylePageSafe();

			BuildLayout();
		}

		private void BuildLayout()
		{
			Grid mainLayout = new()
			{
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				ColumnDefinitions =
				[
					new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star), },
				],
				RowDefinitions =
				[
					new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), },
					new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto), },
				],
				BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Background.BackgroundColor),
			};

			// With no children the view collapses to zero height, and no carousel or indicator is
			// created.
			if (element.Childs.Length == 0)
			{
				mainLayout.HeightRequest = 0;
			}
			else
			{
				// The gallery-specific height is used when present; otherwise it falls back to the
				// general image display height.
				mainLayout.HeightRequest = designStylePage.ImageGallery?.DisplayHeightPlatform ?? designStylePage.Image.DisplayHeightPlatform;

				CarouselView carousel = new CarouselView()
				{
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					Position = 0,
					BackgroundColor = DesignStyleHelper.ConvertFromHex(designStylePage.Background.BackgroundColor),
					Loop = false,
				};

				// The image URL is requested at the gallery height, rounded to an int, with -1 for
				// the other arguments as given. Element is kept only for children that enable the
				// single viewer and is null otherwise, so the zoom page then receives a null
				// image.
				ObservableCollection<ImageContainer> items = new(element.Childs.Select(item => new ImageContainer()
				{
					FileLink = ExternalApi.PictureAbsolutePathCropWidthHeight(item.Image, -1, (int)Math.Round(mainLayout.HeightRequest), -1f),
					FileName = item.Image,
					Element = item.SingleImageViewerEnabled ? item : null,
				}));
				carousel.ItemsSource = items;
				carousel.ItemTemplate = new DataTemplate(() =>
				{
					Grid layout = new()
					{
						Margin = new Thickness(0),
						Padding = new Thickness(0),
						ColumnDefinitions =
						[
							new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star), },
						],
						RowDefinitions =
						[
							new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), },
						],
					};

					Image image = new()
					{
						HeightRequest = mainLayout.HeightRequest - PeekAreaInsetsHeight,
						VerticalOptions = LayoutOptions.Center,
						HorizontalOptions = LayoutOptions.Center,
						Aspect = Aspect.AspectFill,
					};

					layout.Children.Add(image);
					image.SetBinding(Image.SourceProperty, "FileLink");

					// Whether a tap is wired up depends on the gallery element's own flag, not on
					// each child's flag.
					if (element.SingleImageViewerEnabled)
					{
						TapGestureRecognizer gestureRecognizer = new TapGestureRecognizer();
						gestureRecognizer.Tapped += (sender, e) =>
						{
							// The carousel sets each templated view's BindingContext to its item,
							// so the tapped image yields its ImageContainer.
							if ((sender as BindableObject)?.BindingContext is ImageContainer imageContainer)
							{
								var page = new ImageZoomPage(navigation, imageContainer, imageContainer?.Element?.Image, designStylePage, DesignStyleHelper.ConvertFromHex(designStylePage.Background.BackgroundColor));
								navigation.PushAsync(page);
							}
							return;
						};

						image.GestureRecognizers.Add(gestureRecognizer);
					}

					return layout;
				});

				mainLayout.Add(carousel, 0, 0);

				// A single image is shown on its own, without peek insets, snapping or an
				// indicator.
				if (element.Childs.Length > 1)
				{
					carousel.PeekAreaInsets = new Thickness(PeekAreaInsetsHeight);

					carousel.ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Horizontal)
					{
						ItemSpacing = 5,
						SnapPointsAlignment = SnapPointsAlignment.Center,
						SnapPointsType = SnapPointsType.MandatorySingle,
					};

					IndicatorView indicatorView = new IndicatorView()
					{
						VerticalOptions = LayoutOptions.End,
						IndicatorsShape = IndicatorShape.Circle,
						IndicatorSize = 8,
						HorizontalOptions = LayoutOptions.Center,
						IndicatorColor = Colors.LightGray,
						SelectedIndicatorColor = Colors.DarkGray,
						Margin = new Thickness(0, 5),
						MaximumVisible = 10,
					};

					ContentView indicatorViewLayout = new()
					{
						VerticalOptions = LayoutOptions.End,
						HeightRequest = PeekAreaInsetsHeight - 4,
						BackgroundColor = new Color(255, 255, 255, 100),
					};

					carousel.IndicatorView = indicatorView;

					// The strip is added before the indicator, so the dots draw on top of it in
					// the same cell.
					mainLayout.Add(indicatorViewLayout, 0, 0);
					mainLayout.Add(indicatorView, 0, 0);
				}
			}

			Content = mainLayout;
		}
	}
}
