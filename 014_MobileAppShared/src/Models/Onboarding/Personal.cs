namespace MobileApp.Shared.Models.Onboarding;

/// <summary>
/// What a new customer tells about themself during onboarding (itsme gives the rest).
/// </summary>
public class Personal
{
    public string CountryOfBirth { get; set; }

    public string Email { get; set; }

    public string Phone { get; set; }
}

/// <summary>
/// A legal representative of a new customer who is a minor.
/// </summary>
public class Representative
{
    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string Email { get; set; }

    public string Phone { get; set; }
}
