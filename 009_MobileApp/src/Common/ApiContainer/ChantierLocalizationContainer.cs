/*
 * Holds an optional location: latitude, longitude and address parts down to a country ISO code,
 * each nullable so any may be absent.
 */
namespace MobileApp.Common.ApiContainer;

public class ChantierLocalizationContainer
{
    public double? Latitude { get; set; }
    public double? Longitude { get; set; }
    public string? Address { get; set; }
    public string? StreetNumber { get; set; }
    public string? Zip { get; set; }
    public string? City { get; set; }
    public string? CountryISO { get; set; }
}
