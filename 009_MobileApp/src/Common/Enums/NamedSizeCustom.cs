/*
 * Named text size levels, with Default first at value zero.
 */
namespace MobileApp.Common.Enums;
public enum NamedSizeCustom
{
    Default,
    Micro,
    Small,
    Medium,
    Large,

    Body,
    Header,

    Title,
    Subtitle,

    Caption,
}
