/*
 * Numbers attachment kinds: picture, PDF and audio, with zero as Undefined.
 */
namespace MobileApp.Common.Enums;

public enum AttachmentTypeEnum
{
    Undefined = 0,
    Picture = 1,
    Pdf = 2,
    Audio = 3,
}
