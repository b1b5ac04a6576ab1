/*
 * Form kinds; Simple is zero, the default of an unset value.
 */
namespace MobileApp.Common.Enums
{
    public enum FormType
    {
        Simple = 0,
        IdeaBox = 1,
        SinglePictureReporting = 2,
        QuizParticipation = 3,
    }
}
