/*
 * Contract for a menu entry: a title, an icon, and the page type it links to.
 */
using System;
using Xamarin.Forms;

namespace MobileApp.Forms
{
	public interface IMenuLink
	{
		string Title { get; set; }
		ImageSource IconSource { get; set; }
		Type PageType { get; }
	}
}
