/*
 * Response to a logout request, with no members beyond those of ResponseBase.
 */
namespace WelvaVan.DataObjects.Account
{
	public class LogoutResponse : ResponseBase
	{
	}
}
