#pragma warning disable 1591

namespace MobileApp.Droid {
	
	
	/// <summary>Bevat verwijzingen naar alle resources.</summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "12.3.3.31")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
