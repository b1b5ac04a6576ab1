using Android.Runtime;
using AndroidX.ViewPager.Widget;

namespace ViewPagerIndicator
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.viewpagerindicator']/interface[@name='PageIndicator']"
	[Register("com/viewpagerindicator/PageIndicator", "", "ViewPagerIndicator.IPageIndicatorInvoker")]
	public interface IPageIndicator :
		global::AndroidX.ViewPager.Widget.ViewPager.IOnPageChangeListener, global::Android.Runtime.IJavaObject
	{
		// Metadata.xml XPath method reference: path="/api/package[@name='com.viewpagerindicator']/interface[@name='PageIndicator']/method[@name='notifyDataSetChanged' and count(parameter)=0]"
		[Register("notifyDataSetChanged", "()V", "GetNotifyDataSetChangedHandler:ViewPagerIndicator.IPageIndicatorInvoker, ViewPagerIndicator")]
		void NotifyDataSetChanged();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.viewpagerindicator']/interface[@name='PageIndicator']/method[@name='setCurrentItem' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("setCurrentItem", "(I)V", "GetSetCurrentItem_IHandler:ViewPagerIndicator.IPageIndicatorInvoker, ViewPagerIndicator")]
		void SetCurrentItem (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.viewpagerindicator']/interface[@name='PageIndicator']/method[@name='setOnPageChangeListener' and count(parameter)=1 and parameter[1][@type='android.support.v4.view.ViewPager.OnPageChangeListener']]"
		[Register ("setOnPageChangeListener", "(Landroidx/viewpager/widget/ViewPager$OnPageChangeListener;)V", "GetSetOnPageChangeListener_Landroid_support_v4_view_ViewPager_OnPageChangeListener_Handler:ViewPagerIndicator.IPageIndicatorInvoker, ViewPagerIndicator")]
		void SetOnPageChangeListener (global::AndroidX.ViewPager.Widget.ViewPager.IOnPageChangeListener p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.viewpagerindicator']/interface[@name='PageIndicator']/method[@name='setViewPager' and count(parameter)=1 and parameter[1][@type='android.support.v4.view.ViewPager']]"
		[Register ("setViewPager", "(Landroidx/viewpager/widget/ViewPager;)V", "GetSetViewPager_Landroid_support_v4_view_ViewPager_Handler:ViewPagerIndicator.IPageIndicatorInvoker, ViewPagerIndicator")]
		void SetViewPager (global::AndroidX.ViewPager.Widget.ViewPager p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.viewpagerindicator']/interface[@name='PageIndicator']/method[@name='setViewPager' and count(parameter)=2 and parameter[1][@type='android.support.v4.view.ViewPager'] and parameter[2][@type='int']]"
		[Register ("setViewPager", "(Landroidx/viewpager/widget/ViewPager;I)V", "GetSetViewPager_Landroid_support_v4_view_ViewPager_IHandler:ViewPagerIndicator.IPageIndicatorInvoker, ViewPagerIndicator")]
		void SetViewPager (global::AndroidX.ViewPager.Widget.ViewPager p0, int p1);
	}
}
