/*
 * Makes the Android resource constants reachable as Resource in this namespace by inheriting them.
 */
namespace MobileApp;
public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant { }
