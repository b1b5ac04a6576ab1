namespace MobileApp.Common
{
	/// <summary>
	/// Contains all elements in a generic way to handle internal representation of received account from external login process
	/// </summary>
    public interface IExternalLoginAccount
	{
		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		string Id { get; set; }

		/// <summary>
		/// Gets or sets the email.
		/// </summary>
		string Email { get; set; }

		/// <summary>
		/// Gets or sets the first name.
		/// </summary>
		string FirstName { get; set; }

		/// <summary>
		/// Gets or sets the last name.
		/// </summary>
		string LastName { get; set; }

		/// <summary>
		/// Gets the gender.
		/// </summary>
		int? Gender { get; }

		/// <summary>
		/// Gets or sets the birthday.
		/// </summary>
		string Birthday { get; set; }

		/// <summary>
		/// Gets or sets the address.
		/// </summary>
		string Address { get; set; }

		/// <summary>
		/// Gets or sets the postal code.
		/// </summary>
		string PostalCode { get; set; }

		/// <summary>
		/// Gets or sets the city.
		/// </summary>
		string City { get; set; }

		/// <summary>
		/// Gets or sets the phone number.
		/// </summary>
		string PhoneNumber { get; set; }

		/// <summary>
		/// Gets or sets the department.
		/// </summary>
		string Department { get; set; }

		/// <summary>
		/// Gets or sets the country.
		/// </summary>
		string Country { get; set; }

		/// <summary>
		/// Gets or sets the pseudo.
		/// </summary>
		string Pseudo { get; set; }
	}
}
