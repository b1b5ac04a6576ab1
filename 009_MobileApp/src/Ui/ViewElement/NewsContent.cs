/*
 * Shows a news list as a full page. The constructor first installs an empty full-width stack as
 * content, then after the UI animation delay builds the list view element from this page's element
 * and the news array and adds it to that stack. The page answers its children's parent queries
 * from its own element.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.ViewElement;
using Xamarin.Forms;

namespace MobileApp.Ui.ViewElement
{
	public class NewsContent : ContentPageExtended, IViewElementParent
	{
		StackLayoutDefault stack;
		DataContentPageElement contentElement;
		public DataContentPage ContentPage { get; set; }

		public NewsContent(DataContentPage contentPage, DataContentPageElement contentElement, DataContentPageElement[] news, bool isModal, PageAnimationType pageAnimation)
		  : base(pageAnimation, contentElement)
		{
			IsModal = isModal;
			ContentPage = contentPage;
			this.contentElement = contentElement;
			BuildLayout(isModal, news);


			// The list is added only after the animation delay, so the page can appear before its
			// content is built. The continuation runs off the UI thread, so the add is marshalled
			// to the main thread.
			Task.Delay(UiConstants.DelayForUiAnimation).ContinueWith((task) =>
				Device.BeginInvokeOnMainThread(async () =>
				{
					stack.Children.Add(await ElementManager.CreateViewElement(
					  this,
					  ElementType.List,
					  ElementSubType.None,
					  contentElement,
					  news
					));
				})
			 );
		}


		private async void BuildLayout(bool isModal, DataContentPageElement[] news)
		{
			//Layout
			stack = new StackLayoutDefault
			{
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.Fill,
				Padding = 0,
			};

			//Setting the content
			Content = stack;

		}

		public float MaximalWidth()
		{
			return UiHelper.DeviceWidth;
		}

		public void ChildLoaded(int elementId)
		{

		}

		public int ParentElementId()
		{
			return contentElement.Id;
		}

		public int ParentElementType()
		{
			return contentElement.Type;
		}
		public bool ScrollEnabled()
		{
			return true;
		}

		/// <summary>
		/// When a child page is popped and this page shows again, the navigation and status bars
		/// are restyled from this page's element.
		/// </summary>
		public override void PageActivatedAfterChildPop()
		{
			base.PageActivatedAfterChildPop();
			UiHelper.RefreshNavigationAndStatusBar(this.contentElement);
		}
	}
}
