// The Xamarin.Forms host's hooks import Forms' hook namespace and Xamarin.Essentials; here the same names come from
// this generation's hook namespace and MAUI's Essentials (the project's usings).
namespace MobileApp.Logic.Platform.Hook { }
namespace Xamarin.Essentials { }
