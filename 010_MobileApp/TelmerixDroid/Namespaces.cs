// Namespaces the head's files import (MainActivity.cs, ClearEntryEffect.cs, BackgroundViewRenderer.cs,
// DeviceHook.cs, DeviceLocationHook.cs, MapExtendedRenderer.cs,
// WebViewExtendedRenderer.cs, LocalizationForegroundService.cs) that hold nothing the head calls.
namespace MobileApp.Leadpage { }
namespace MobileApp.Logic.Manager { }
namespace MobileApp.Logic.Helpers { }
namespace MobileApp.Ui.Extension.WebView { }
namespace MobileApp.Common.BindingContext { }
namespace Android.Gms.Extensions { }
namespace Android.Views.Animations { }
namespace FFImageLoading.Helpers { }
namespace FFImageLoading.Transformations { }
namespace Rg.Plugins.Popup.Popups { }
namespace Rg.Plugins.Popup.Droid.Extensions { }
namespace ZXing.Net.Mobile.Android { }
namespace Xamarin.Facebook { }
