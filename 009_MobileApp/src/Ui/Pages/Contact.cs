/*
 * Builds a scrolling contact page with website, email, phone and map buttons, each shown only when
 * the element carries that data. These are followed by view elements created for the element's
 * children. The buttons open mail, web or dialer links or push a map page, and show an alert if
 * the link cannot be parsed. Scroll events are forwarded to children that handle them. The page
 * also acts as their parent by reporting the device width, its element id and its type.
 */
using System;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Resources;
using MobileApp.Specific.Ui;
using MobileApp.Ui.Container;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.ViewElement;
using Xamarin.Forms;
using MobileApp.Ui.Platform;

namespace MobileApp.Ui.Pages
{
  public class Contact : ContentPageExtended, IViewElementParent
  {
    private readonly DesignStylePage designStylePage;
    private readonly DataContentPageElement contentPageElement;
    private StackLayoutDefault stack;

    public Contact(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation)
      : base(pageAnimation, contentElement)
    {
      this.IsModal = isModal;
      this.contentPageElement = contentElement ?? throw new ArgumentNullException(nameof(contentElement));
      this.designStylePage = contentPageElement.DesignStylePageSafe();

      BuildLayout(isModal);
    }

    protected override void OnAppearing()
    {
      base.OnAppearing();
    }

    /// <summary>
    /// Called from the constructor without awaiting. The buttons are added at once, but Content is
    /// set only after every child view has been awaited, so the scroll view appears after that.
    /// </summary>
    private async void BuildLayout(bool isModal)
    {
      ScrollView scrollView = new ScrollView
      {
        VerticalOptions = LayoutOptions.Fill,
        HorizontalOptions = LayoutOptions.Fill,
        Padding = this.designStylePage.PaddingPlatform,
      };
      // handle scrolled event
      scrollView.Scrolled += this.ScrollViewScrolled;

      this.stack = new StackLayoutDefault
      {
        Spacing = SpecificUiConstants.ContactPageSpacing,
        Padding = SpecificUiConstants.ContactPageSpacing,
        VerticalOptions = LayoutOptions.Fill,
        HorizontalOptions = LayoutOptions.Fill
      };

      if (!string.IsNullOrEmpty(this.contentPageElement.Website))
      {
        ButtonViewDefault websiteButton = new ButtonViewDefault(this.designStylePage)
        {
          Button =
          {
            Text = this.contentPageElement.Website.Replace("http://", string.Empty)
          }
        };

        websiteButton.Button.Clicked += this.WebsiteButtonClicked;
        stack.Children.Add(websiteButton);
      }

      if (!string.IsNullOrEmpty(this.contentPageElement.Email))
      {
        ButtonViewDefault emailButton = new ButtonViewDefault(this.designStylePage) { Button = { Text = this.contentPageElement.Email } };

        emailButton.Button.Clicked += this.EmailButtonClicked;
        stack.Children.Add(emailButton);
      }

      if (!string.IsNullOrEmpty(this.contentPageElement.Tel))
      {
        ButtonViewDefault phoneButton = new ButtonViewDefault(this.designStylePage) { Button = { Text = this.contentPageElement.Tel } };

        phoneButton.Button.Clicked += this.PhoneButtonClicked;
        stack.Children.Add(phoneButton);
      }

      // Both coordinates must be non-zero and an address present; a null City still concatenates,
      // leaving a trailing ", ".
      if (this.contentPageElement.Latitude != 0 && this.contentPageElement.Longitude != 0 &&
          !string.IsNullOrEmpty(this.contentPageElement.Address))
      {
        ButtonViewDefault mapButton = new ButtonViewDefault(this.designStylePage)
        {
          Button =
          {
            Text = this.contentPageElement.Address + ", " + this.contentPageElement.City
          }
        };

        mapButton.Button.Clicked += this.MapButtonClicked;
        stack.Children.Add(mapButton);
      }

      if (this.contentPageElement.Childs != null)
      {
        foreach (var child in this.contentPageElement.Childs)
        {
          // Children are awaited one after another, so the stack keeps the element's child order.
          this.stack.Children.Add(await ElementManager.CreateViewElement(this, child.ElementType, child.ElementSubType, child, null, null, null));
        }
      }

      scrollView.Content = stack;
      Content = scrollView;
    }

    private void EmailButtonClicked(object sender, EventArgs e)
    {
      try
      {
        // The Uri constructor throws on a string it cannot parse, which the catch turns into an
        // error alert.
        TelmerixHelper.OpenUri(new Uri("mailto:" + this.contentPageElement.Email));
      }
      catch (Exception)
      {
        NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
      }
    }

    private void WebsiteButtonClicked(object sender, EventArgs e)
    {
      var link = this.contentPageElement.Website;

      if (!link.Contains("http://") && !link.Contains("https://"))
      {
        link = "http://" + link;
      }

      try
      {
        TelmerixHelper.OpenUri(new Uri(@link));
      }
      catch (Exception)
      {
        NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
      }
    }

    private void PhoneButtonClicked(object sender, EventArgs e)
    {
      // We need to filter for "+" and spaces for iOS
      if (Device.RuntimePlatform == Device.iOS)
      {
        // Each plus becomes "00" and spaces are removed, so "+1 23" dials "00123"; other platforms
        // pass the number unchanged.
        var link = "tel:" + this.contentPageElement.Tel.Replace("+", "00").Replace(" ", string.Empty);

        try
        {
          TelmerixHelper.OpenUri(new Uri(@link));
        }
        catch (Exception)
        {
          NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
        }
      }
      else
      {
        try
        {
          TelmerixHelper.OpenUri(new Uri("tel:" + this.contentPageElement.Tel));
        }
        catch (Exception)
        {
          NavigationState.NavigationPage.DisplayAlert(GlobalResources.GeneralError, GlobalResources.InvalidUrlLink, GlobalResources.Ok);
        }
      }
    }

    private void MapButtonClicked(object sender, EventArgs e)
    {
      // Builds an in-memory page element with a single child carrying this contact's address, city
      // and coordinates, then pushes the page created from it with the address as its title.
      var newPageElement = new DataContentPageElement
      {
        Type = 17,
        MapType = MapType.Hybrid,
        MapZoomEnabled = true,
        MapShowTypeSwitch = true,
        Childs = new[]
        {
          new DataContentPageElement
          {
            Type = 18,
            Subtype = 2,
            Title = this.contentPageElement.Address,
            Subtitle = this.contentPageElement.City,
            Latitude = this.contentPageElement.Latitude,
            Longitude = this.contentPageElement.Longitude
          }
        }
      };

      var pageToPush = PageManager.CreatePageElement(null, PageType.Normal, newPageElement, null, false, false);
      pageToPush.Title = UiHelper.FormatBarTitle(this.contentPageElement.Address, this.contentPageElement.DesignStylePageSafe());
      NavigationState.NavigationPage.PushAsync(pageToPush);
    }

    private void ScrollViewScrolled(object sender, ScrolledEventArgs e)
    {
      // Only direct children of the stack that implement IViewElementChild are notified.
      foreach (var view in this.stack.Children)
      {
        if (view is IViewElementChild child)
        {
          child.ScrollViewScrolled();
        }
      }
    }

    #region IViewElementParent Members

    /// <summary>
    /// Children are sized against the full device width.
    /// </summary>
    public float MaximalWidth()
    {
      return UiHelper.DeviceWidth;
    }

    /// <summary>
    /// Nothing happens when a child finishes loading.
    /// </summary>
    public void ChildLoaded(int elementId)
    {
    }

    public int ParentElementId()
    {
      return this.contentPageElement.Id;
    }

    public int ParentElementType()
    {
      return this.contentPageElement.Type;
    }

    public bool ScrollEnabled()
    {
      return true;
    }
    #endregion

  }
}
