/// <summary>
/// Plain records for a street and for an address on it, linked through StreetID. An address's
/// decimal Lat and Long are the target-point types that CheckDistance.GetDistanceAsync accepts.
/// </summary>
public class streets
{
    public int StreetID { get; set; }
    public string StreetName { get; set; }
    public string StreetType { get; set; }
    public string Habitation { get; set; }
    public string Locality { get; set; }
    public int Postcode { get; set; }
}

public class addresses
{
    public string Status { get; set; }
    public int StreetID { get; set; }
    public string FlatNumber { get; set; }
    public string StreetNumber { get; set; }
    public string StreetName { get; set; }
    public string Indicator { get; set; }
    public int AddressID { get; set; }
    public long MeshblockCode { get; set; }
    public decimal Lat { get; set; }
    public decimal Long { get; set; }
    public int ConstituentCount { get; set; }
}
