/*
 * Describes one address for listing and mapping: its ID, display text, status and index fields,
 * constituent count, street parts, and coordinates.
 */
using Xamarin.Forms.GoogleMaps;

public class addressesEdited
{
    public int Number { get; set; }
    public int Index { get; set; }
    public string Status { get; set; }
    public string IndexStatus { get; set; }
    public int AddressID { get; set; }
    public string Address { get; set; }
    public string GoogleMaps { get; set; }
    public int ConstituentCount { get; set; }
    public string Indicator { get; set; }
    /// <summary>
    /// The decimal Lat and Long and the Position below are separate properties with independent
    /// setters.
    /// </summary>
    public decimal Lat { get; set; }
    public decimal Long { get; set; }
    public Position Position { get; set; }
    public string StreetNumber { get; set; }
    public string FlatNumber { get; set; }
    public string StreetName { get; set; }
}
