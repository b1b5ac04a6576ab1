namespace WelvaVan.DataObjects.Enums
{
	/// <summary>
	/// Used to identify the type of a mail's form field.
	/// </summary>
    public enum FormFieldTypeEnum
	{
		/// <summary>
		/// TextField is 0, so an unset field type reads as a text field.
		/// </summary>
		TextField = 0,
		TextAreaField = 1,
		BooleanField = 2,
		DateField = 3,
		DoubleField = 4,
		ComboField = 5
	}
}
