/*
 * Shows an augmented-reality overlay on either a rear camera preview or a web viewer, chosen by
 * the mode. On first appearance it checks permissions, builds the controls on the main thread and
 * hands them to an ARHandler, which renders the targets. BuildTargetsLayout creates the target
 * views in one of three ways: at once in web mode, from a half-second poll in camera mode until
 * GPS is ready, or when Calibrate is pressed. A size change stops the handler, removes the
 * controls and rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using FFImageLoading.Forms;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Extension;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApp.Ui.Pages
{
  public class ARPage : ContentPageExtended
  {
    private const int InformationLabelHeight = 40;

    /// <summary>
    /// In portrait, or on Android, this is added to statusBarHeight; on other platforms in
    /// landscape it is used alone. The sum is subtracted from the device height to place the
    /// compass and Calibrate button at the bottom. For example, height 667, offset 44+20=64 and
    /// bottom padding 10 put the 100-point compass at y 493.
    /// </summary>
    private int navigationBarHeight = Helper.UiHelper.DeviceOnPlatform(44, 56, 0);

    private int statusBarHeight =
      Helper.UiHelper.DeviceOnPlatform(DependencyService.Get<IDeviceHook>().StatusBarHeight(), 24, 0);

    /// <summary>
    /// Only the first OnAppearing starts the permission check and build.
    /// </summary>
    private bool firstAppearing = true;
    private double width;
    private double height;
    private bool contentReady;
    /// <summary>
    /// Lets pending timer callbacks skip the layout once the page is destroyed.
    /// </summary>
    private bool pageDestroyed;

    private readonly DesignStylePage designStylePage;
    private readonly ARMode arMode;

    private Controls.CameraPreview camera;
    private Controls.WebViewer webView;
    private ARHandler arHandler;

    private List<ARViewElement> arViewElementList;

    private AbsoluteLayout layout;
    private AbsoluteLayout cameraInteraction;
    private LabelViewDefault instructionLabel;
    private ButtonViewDefault calibrateButton;
    private Image compassImage;

    private readonly DataContentPageElement contentPageElement;

    public ARPage(DataContentPageElement contentPageElement, bool isModal, PageAnimationType pageAnimation,
      ARMode arMode)
      : base(pageAnimation, contentPageElement)
    {
      this.contentPageElement = contentPageElement ?? throw new ArgumentNullException(nameof(contentPageElement));
      this.designStylePage = contentPageElement.DesignStylePageSafe();
      this.arMode = arMode;

      Title = Helper.UiHelper.FormatBarTitle(this.arMode == ARMode.Camera
        ? GlobalResources.ARCamera
        : GlobalResources.ARWeb, null);

      layout = new AbsoluteLayout();
      Content = layout;
    }

    protected override void OnAppearing()
    {
      base.OnAppearing();

      if (!this.firstAppearing)
      {
        return;
      }

      this.firstAppearing = false;

      this.CheckPermissionAndInitializeComponent(null, null);
    }

    /// <summary>
    /// Is executed after <see cref="ContentPage.OnDisappearing"/> and after this page will be destroyed.
    /// </summary>
    protected override void PageDestroyedHook()
    {
      this.pageDestroyed = true;
      if (this.arHandler != null)
      {
        this.arHandler.Stop();
      }
    }

    protected override void OnSizeAllocated(double width, double height)
    {
      base.OnSizeAllocated(width, height);

      // The first allocation only records the size, because OnAppearing does the first build.
      if (this.width == 0 || this.height == 0)
      {
        this.width = width;
        this.height = height;
        return;
      }

      // Reinitialize with PAGE RESIZE
      if (this.width != width || this.height != height)
      {
        this.width = width;
        this.height = height;

        // A rebuild happens only when a handler exists; after a denied permission only the stored
        // size changes.
        if (this.arHandler != null)
        {
          this.arHandler.Stop();
          layout.Children.Remove(this.instructionLabel);
          layout.Children.Remove(this.compassImage);
          layout.Children.Remove(this.calibrateButton);
          if (camera != null)
          {
            layout.Children.Remove(this.camera);
            layout.Children.Remove(this.cameraInteraction);
          }
          else
          {
            layout.Children.Remove(this.webView);
          }

          this.CheckPermissionAndInitializeComponent(null, null);
        }
      }
    }

    #region component

    /// <summary>
    /// With permissions granted, this reads the orientation and creates a new handler. It removes
    /// old target views and places the label, the hidden compass and the Calibrate button. It then
    /// adds either a full-page camera with a tap-to-zoom overlay or a web viewer, passes these to
    /// the handler and starts rendering. Web mode builds targets at once. In camera mode, when the
    /// stored rotation value is not negative, it hides the label and polls every 0.5 s until
    /// contentReady is set or the page is destroyed. Without permissions it shows only a message at
    /// 30 % of the height.
    /// </summary>
    private void InitializeComponent(bool permissionsNeededAccepted)
    {
      Device.BeginInvokeOnMainThread(() =>
      {
        if (permissionsNeededAccepted)
        {
          bool isPortrait;
          if (DependencyService.Get<IDeviceOrientationHook>().GetOrientation() == DeviceOrientations.Portrait)
          {
            isPortrait = true;
          }
          else
          {
            isPortrait = false;
          }

          this.arHandler = null;
          this.arHandler = new ARHandler(this.arMode, isPortrait, this.contentPageElement);

          if (this.arViewElementList != null)
          {
            foreach (var oldElement in this.arViewElementList)
            {
              layout.Children.Remove(oldElement);
            }
          }

          this.arViewElementList = null;
          this.arViewElementList = new List<ARViewElement>();

          int offsetHeight;

          if (isPortrait)
          {
            offsetHeight = navigationBarHeight + statusBarHeight;
          }
          else
          {
            if (Device.RuntimePlatform == Device.Android)
            {
              offsetHeight = navigationBarHeight + statusBarHeight;
            }
            else
            {
              offsetHeight = navigationBarHeight;
            }
          }

          // UI
          this.instructionLabel = new LabelViewDefault(this.designStylePage) { HorizontalOptions = LayoutOptions.FillAndExpand };
          this.instructionLabel.Label.BackgroundColor =
            Common.ApiContainer.DesignStyleHelper.ConvertFromHex(this.designStylePage.List.ItemBackgroundColorReal);
          this.instructionLabel.Label.HorizontalTextAlignment = TextAlignment.Center;
          this.instructionLabel.Label.VerticalTextAlignment = TextAlignment.Center;
          this.instructionLabel.Label.Text = GlobalResources.PressCalibrateButton;
          this.instructionLabel.Label.TextColor =
            Common.ApiContainer.DesignStyleHelper.ConvertFromHex(this.designStylePage.List.ItemTitleTextColor);
          this.instructionLabel.Label.FontSize =
            Common.ApiContainer.DesignStyleHelper
              .TextSizePlatform(Xamarin.Forms.NamedSize.Medium.ToString(), typeof(Label));
          AbsoluteLayout.SetLayoutBounds(this.instructionLabel,
            new Rectangle(
              this.designStylePage.PaddingPlatform.Left,
              this.designStylePage.PaddingPlatform.Top,
              this.arHandler.DeviceWidth - this.designStylePage.PaddingPlatform.Left - this.designStylePage.PaddingPlatform.Right,
              InformationLabelHeight));

          int compassImageSize = 100;

          this.compassImage = new Image
          {
            HeightRequest = compassImageSize,
            WidthRequest = compassImageSize,
            IsVisible = false,
            Aspect = Aspect.AspectFit,
            Source = ImageSource.FromFile(Ui.Platform.PlatformHelper.PictureName("compass", "compass", "compass_wp")),
          };

          AbsoluteLayout.SetLayoutBounds(this.compassImage,
            new Rectangle(
              this.designStylePage.PaddingPlatform.Left,
              this.arHandler.DeviceHeight - offsetHeight - compassImageSize - this.designStylePage.PaddingPlatform.Bottom,
              compassImageSize,
              compassImageSize));

          if (this.arMode == ARMode.Camera)
          {
            this.camera = new Controls.CameraPreview { Camera = Controls.CameraOptions.Rear };
            AbsoluteLayout.SetLayoutBounds(this.camera, new Rectangle(1, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(this.camera, AbsoluteLayoutFlags.All);
          }
          else
          {
            this.webView = new Controls.WebViewer();
            AbsoluteLayout.SetLayoutBounds(this.webView, new Rectangle(0, 0, this.arHandler.DeviceWidth, this.arHandler.DeviceHeight));
          }

          int calibrateButtonWidth = 100;
          int calibrateButtonHeight = this.designStylePage.List.RowHeightPlatform;
          this.calibrateButton = new ButtonViewDefault(this.designStylePage)
          {
            Button =
            {
              Text = GlobalResources.Calibrate,
              Font = Font.SystemFontOfSize(NamedSize.Medium)
            }
          };

          AbsoluteLayout.SetLayoutBounds(this.calibrateButton,
            new Rectangle(
              this.arHandler.DeviceWidth - this.designStylePage.PaddingPlatform.Right - calibrateButtonWidth,
              this.arHandler.DeviceHeight - offsetHeight - calibrateButtonHeight - this.designStylePage.PaddingPlatform.Bottom,
              calibrateButtonWidth - this.designStylePage.PaddingPlatform.Right,
              calibrateButtonHeight));
          this.calibrateButton.Button.Clicked += this.StartCalibrateButtonPressed;

          //ADD COMPONENT TO LAYOUT
          if (this.camera != null)
          {
            // ADD UI FOR CAMERA
            layout.Children.Add(this.camera);

            this.cameraInteraction = new AbsoluteLayout();
            AbsoluteLayout.SetLayoutBounds(this.cameraInteraction,
              new Rectangle(0, 0, this.arHandler.DeviceWidth, this.arHandler.DeviceHeight));

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) =>
            {
              this.arHandler.Zoom();
            };

            this.cameraInteraction.GestureRecognizers.Add(tapGestureRecognizer);
            layout.Children.Add(this.cameraInteraction);
          }
          else
          {
            // ADD UI FOR WEBVIEW
            layout.Children.Add(this.webView);
          }

          layout.Children.Add(this.instructionLabel);
          layout.Children.Add(this.compassImage);
          layout.Children.Add(this.calibrateButton);

          // AR MANAGER INITIALIZE
          this.arHandler.InitUI(this.webView, this.camera, this.arViewElementList, this.instructionLabel, this.calibrateButton, this.compassImage);
          //Start AR rendring
          this.arHandler.StartRender();

          if (this.arMode != ARMode.Camera)
          {
            this.BuildTargetsLayout(false);
            return;
          }

          if (Helpers.Settings.DeviceMotionRotationValue >= 0)
          {
            // We need to wait until Gps is available!
            this.instructionLabel.IsVisible = false;
            Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
            {
              if (this.pageDestroyed)
              {
                return false;
              }

              Device.BeginInvokeOnMainThread(() =>
              {
                if (!this.pageDestroyed)
                {
                  this.BuildTargetsLayout(false);
                }
              });
              return !this.contentReady;
            });
          }
        }
        else
        {
          // Permission missing
          double deviceWidth = this.arHandler != null ? this.arHandler.DeviceWidth : this.Width;
          double deviceHeight = this.arHandler != null ? this.arHandler.DeviceHeight : this.Height;
          var label = new LabelViewDefault(this.designStylePage) { HorizontalOptions = LayoutOptions.FillAndExpand };
          label.Label.HorizontalTextAlignment = TextAlignment.Center;
          label.Label.VerticalTextAlignment = TextAlignment.Center;
          label.Label.FontSize = Common.ApiContainer.DesignStyleHelper.TextSizePlatform(NamedSize.Medium.ToString(), typeof(Label));
          label.Label.Text = MobileApp.Resources.GlobalResources.MissingARPermissions;
          AbsoluteLayout.SetLayoutBounds(label,
            new Rectangle(
              this.designStylePage.PaddingPlatform.Left,
              deviceHeight * 0.3,
              deviceWidth - this.designStylePage.PaddingPlatform.Left - this.designStylePage.PaddingPlatform.Right,
              80));
          layout.Children.Add(label);
        }
      });
    }

    /// <summary>
    /// In camera mode the camera and the when-in-use location permissions must both be granted,
    /// checked in that order; web mode builds without asking.
    /// </summary>
    private async void CheckPermissionAndInitializeComponent(object sender, EventArgs e)
    {
      if (this.arMode == ARMode.Camera)
      {
        // camera permission needed also on iOS 9
        if (await Helpers.TelmerixHelper.CheckPermissions(new List<Permissions.BasePlatformPermission>() { new Permissions.Camera() }))
        {
          if (await Helpers.TelmerixHelper.CheckPermissions(new List<Permissions.BasePlatformPermission>() { new Permissions.LocationWhenInUse() }))
          {
            this.InitializeComponent(true);
          }
          else
          {
            this.InitializeComponent(false);
          }
        }
        else
        {
          this.InitializeComponent(false);
        }
      }
      else
      {
        this.InitializeComponent(true);
      }
    }

    #endregion

    #region event handling

    /// <summary>
    /// Rebuilds targets with calibration requested. The button sits at x = DeviceWidth − right
    /// padding − 100 with width 100 − right padding, so width 375 and padding 10 give x 265 and
    /// width 90.
    /// </summary>
    private void StartCalibrateButtonPressed(object sender, EventArgs e)
    {
      this.BuildTargetsLayout(true);
    }

    /// <summary>
    /// Targets are built only when GPS is ready or in web mode; otherwise the instruction label
    /// shows which GPS state blocks them.
    /// </summary>
    private void BuildTargetsLayout(bool calibrationNeeded)
    {
      if (this.arHandler.ARHook.GpsReady || this.arMode != ARMode.Camera)
      {
        // Set before building so the background refresh skips fetching while calibration is
        // pending.
        this.arHandler.ShouldCalibrate = calibrationNeeded;

        if (this.arViewElementList.Count > 0)
        {
          // The count comes from GetMaxTarget, so the previous list must hold at least that many
          // entries.
          for (int i = 0; i < this.arHandler.GetMaxTarget(); i++)
          {
            layout.Children.Remove(this.arViewElementList[i]);
          }
          this.arViewElementList.Clear();
        }

        // A null argument builds the targets without online data.
        this.arHandler.BuildAllTargets(null);

        //build view
        for (int i = 0; i < this.arHandler.GetMaxTarget(); i++)
        {
          var viewElement = new ARViewElement(this.designStylePage, this.arHandler.ARTargetList[i]);
          AbsoluteLayout.SetLayoutBounds(viewElement, new Rectangle(0, 0, viewElement.Width, viewElement.Height));
          viewElement.IsVisible = false;
          this.arViewElementList.Add(viewElement);
        }

        for (int i = 0; i < this.arHandler.GetMaxTarget(); i++)
        {
          layout.Children.Add(this.arViewElementList[i]);
        }

        Content = layout;

        // Targets were added last, so raising these keeps the label, compass and button above
        // them.
        layout.RaiseChild(this.instructionLabel);
        layout.RaiseChild(this.compassImage);
        layout.RaiseChild(this.calibrateButton);

        this.arHandler.UpdateArViewElements(this.arViewElementList);

        this.compassImage.IsVisible = true;

        // Ends the camera-mode poll, whose callback returns !contentReady.
        this.contentReady = true;
      }
      else
      {
        if (!this.arHandler.ARHook.GpsAvailable)
        {
          this.instructionLabel.Label.Text = GlobalResources.LocationNotActivated;
          this.instructionLabel.IsVisible = true;
        }
        else
        {
          this.instructionLabel.Label.Text = GlobalResources.NoGPS;
          this.instructionLabel.IsVisible = true;
        }
      }
    }

    /// <summary>
    /// Every two seconds a background task fetches targets for the phone name and current position
    /// and passes the reply to RefreshAR; the callback always returns true, so it keeps repeating.
    /// </summary>
    private void StartOnlineRefresh()
    {
      Device.StartTimer(TimeSpan.FromSeconds(2), () =>
       {
         // Update in background thread
         System.Threading.Tasks.Task.Run(async () =>
           {
             if (!this.arHandler.ShouldCalibrate)
             {
               this.RefreshAR(await this.GetOnlineTargets(
                 this.arHandler.PhoneName,
                 this.arHandler.GetMyLatitude(),
                 this.arHandler.GetMyLongitude(),
                 this.arHandler.GetMyAltitude()));
             }
           });
         return true;
       });
    }

    /// <summary>
    /// Sends the name and coordinates as query parameters and returns the body, or an empty string
    /// on a non-success status or any exception.
    /// </summary>
    private async System.Threading.Tasks.Task<string> GetOnlineTargets(string name, double latitude, double longitude, double altitude)
    {
      string result = string.Empty;

      try
      {
        using (HttpClient client = new HttpClient())
        {
          HttpResponseMessage response = await client.GetAsync(
            "http://ar-targets.example/data/test2/ar/test.php?name=" + name +
            "&latitude=" + latitude + "&longitude=" + longitude +
            "&altitude=" + altitude);
          if (response.IsSuccessStatusCode)
          {
            result = await response.Content.ReadAsStringAsync();
          }
        }
      }
      catch (Exception)
      {
      }

      return result;
    }

    /// <summary>
    /// Does nothing until BuildTargetsLayout has created views; the update is marshalled to the
    /// main thread because it touches view elements.
    /// </summary>
    private void RefreshAR(string onlineTargets)
    {
      if (this.arViewElementList.Count > 0)
      {
        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
        {
          this.arHandler.BuildAllTargets(onlineTargets);

          for (int i = 0; i < this.arHandler.GetMaxTarget(); i++)
          {
            // Both lists are indexed together, so each view gets the target at its own position.
            this.arViewElementList[i].UpdateARTarget(this.arHandler.ARTargetList[i]);
          }

          this.arHandler.UpdateArViewElements(this.arViewElementList);
        });
      }
    }

    #endregion

  }
}
