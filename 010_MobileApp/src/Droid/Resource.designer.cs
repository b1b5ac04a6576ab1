#pragma warning disable 1591

namespace MobileApp.Droid {

	/// <summary>
	/// Style class.
	/// </summary>
#if false // the attribute stands on the other slice of Resource (Resource.cs) too
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
#endif
	public partial class Resource {
		
		public partial class Style {
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
