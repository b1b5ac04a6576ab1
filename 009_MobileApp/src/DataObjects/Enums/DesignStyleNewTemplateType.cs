/*
 * Template kinds for a design style; Default is zero and applies when no value is set.
 */
namespace MobileApp.DataObjects.Enums
{
	public enum DesignStyleNewTemplateType
	{
		Default = 0,
		IconLeftImageRight = 1
	}
}
