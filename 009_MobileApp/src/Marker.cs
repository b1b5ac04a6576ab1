/*
 * Pairs a Google Maps position with address and label text for a marker.
 */
using Xamarin.Forms.GoogleMaps;

public class Marker
{
	public Position Position { get; set; }
	public string Address { get; set; }
	public string Label { get; set; }
}
