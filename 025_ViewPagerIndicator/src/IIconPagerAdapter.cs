using Android.Runtime;

namespace ViewPagerIndicator
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.viewpagerindicator']/interface[@name='IconPagerAdapter']"
	[Register ("com/viewpagerindicator/IconPagerAdapter", "", "ViewPagerIndicator.IIconPagerAdapterInvoker")]
	public interface IIconPagerAdapter : IJavaObject
	{
		// Metadata.xml XPath method reference: path="/api/package[@name='com.viewpagerindicator']/interface[@name='IconPagerAdapter']/method[@name='getIconResId' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getIconResId", "(I)I", "GetGetIconResId_IHandler:ViewPagerIndicator.IIconPagerAdapterInvoker, ViewPagerIndicator")]
		int GetIconResId (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.viewpagerindicator']/interface[@name='IconPagerAdapter']/method[@name='getCount' and count(parameter)=0]"
		int Count {
			// The Java name getCount and JNI signature "()I" (no arguments, returns int) must
			// match the native interface exactly; the handler string names the invoker method that
			// routes Java calls to a managed implementation of this getter.
			[Register ("getCount", "()I", "GetGetCountHandler:ViewPagerIndicator.IIconPagerAdapterInvoker, ViewPagerIndicator")]
			get;
		}
	}
}
