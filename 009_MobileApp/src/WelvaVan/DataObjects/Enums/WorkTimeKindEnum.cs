namespace WelvaVan.DataObjects.Enums
{
	/// <summary>
	/// Represents the worktime
	/// </summary>
    /// <remarks>
    /// French version of those combined words: "temps de travail"
    /// </remarks>
    public enum WorkTimeKindEnum
	{
		/// <summary>
		/// Represents a normal worktime
		/// </summary>
		Normal = 0,

		/// <summary>
		/// Represents a worktime dedicated for a break
		/// </summary>
		Break = 1
	}
}
