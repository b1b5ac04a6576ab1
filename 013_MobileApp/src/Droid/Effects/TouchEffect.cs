using Xamarin.Forms;

// This is done to make the effect type visible publicly as ResolutionGroupName.
[assembly: ResolutionGroupName("nv")]
namespace MobileApp.Droid.Effects
{
}
