/*
 * External login providers; None is zero and means no provider.
 */
namespace WelvaVan.DataObjects.Enums
{
    public enum ExternalLoginProvider
	{
		None = 0,
		Facebook = 1,
		Google = 2,
		LinkedIn = 3,
		Twitter = 4,
		VELLENIA = 5
	}
}
