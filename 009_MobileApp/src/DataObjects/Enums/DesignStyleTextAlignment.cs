namespace MobileApp.DataObjects.Enums
{
	/// <summary>
	/// Data for a text alignment via a style property
	/// </summary>
    public enum DesignStyleTextAlignment
    {
        /// <summary>
        /// Values start at 1, so an unset (0) value matches no member.
        /// </summary>
        Left = 1,
        Center = 2,
        Right = 3
    }
}
