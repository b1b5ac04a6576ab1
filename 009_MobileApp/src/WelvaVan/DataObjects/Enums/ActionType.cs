/*
 * Edit actions, each followed by its completed state: Add and Added, Edit and Edited, Delete and
 * Deleted.
 */
namespace WelvaVan.DataObjects.Enums
{
    public enum ActionType
	{
		None = 0,
		Add = 1,
		Added = 2,
		Edit = 3,
		Edited = 4,
		Delete = 5,
		Deleted = 6,
	}
}
