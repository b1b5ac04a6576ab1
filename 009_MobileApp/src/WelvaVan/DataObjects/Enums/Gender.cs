namespace WelvaVan.DataObjects.Enums
{
	/// <summary>
	/// Used to identify the type of a specific User
	/// </summary>
    public enum Gender
	{
		/// <summary>
		/// Undefined is 0, so an unset gender reads as Undefined.
		/// </summary>
		Undefined = 0,
		Male = 1,
		Female = 2
	}
}
