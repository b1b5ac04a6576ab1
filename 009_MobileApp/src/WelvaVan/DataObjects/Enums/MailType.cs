namespace WelvaVan.DataObjects.Enums
{
	/// <summary>
	/// Used to identify the type of a specific mail
	/// </summary>
    public enum MailType
	{
		/// <summary>
		/// Undefined is 0, so an unset mail type reads as Undefined.
		/// </summary>
		Undefined = 0,
		Contact = 1,
		FormSender = 2,
		FormReceiver = 3
	}
}
