/*
 * Holds a named icon, given either as a ready Drawable or as an integer resource ID; the other
 * stays unset.
 */
using Android.Graphics.Drawables;

namespace MobileApp.Android.Models
{
	public class IconItem
	{
		public string Name { get; set; }
		public Drawable Icon { get; set; }
		public int IconId { get; set; }

		public IconItem(string name, Drawable icon)
		{
			Name = name;
			Icon = icon;
		}

		public IconItem(string name, int iconId)
		{
			Name = name;
			IconId = iconId;
		}
	}
}
