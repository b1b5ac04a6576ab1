namespace MobileApp.Common.Enums
{
	/// <summary>
	/// Enums of the kind of detail for a given menu entry
	/// </summary>
    public enum DetailEntryKind
	{
		/// <summary>
		/// Give an empty detail. No event will be thrown, bug it must stay there for alignment
		/// </summary>
		Empty = 0,

		/// <summary>
		/// Give the link to another menu entry
		/// </summary>
		Menu = 1,

		/// <summary>
		/// Give a normal detail, event with another page is possible
		/// </summary>
		Normal = 2,
		
		/// <summary>
		/// Give a parameter screen directly linked
		/// </summary>
		Parameters = 3,

		/// <summary>
		/// Give a demo screen directly linked
		/// </summary>
		Demo = 4
	}
}
