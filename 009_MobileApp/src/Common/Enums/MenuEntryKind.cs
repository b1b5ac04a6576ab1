namespace MobileApp.Common.Enums
{
	/// <summary>
	/// Enums of the kind of menu entry
	/// </summary>
    public enum MenuEntryKind
	{
		/// <summary>
		/// Give a entry with no link attached. This will be used to separate in groups or just let a write space in the menu (groups)
		/// </summary>
		Empty = 0,

		/// <summary>
		/// Give a entry with a link to a page
		/// </summary>
		Page = 1,

		/// <summary>
		/// Give a entry with a link to with a parameter screen directly linked
		/// </summary>
		Parameters = 2,

		/// <summary>
		/// Give a entry with a link to with a demo screen directly linked
		/// </summary>
		Demo = 3
	}
}
