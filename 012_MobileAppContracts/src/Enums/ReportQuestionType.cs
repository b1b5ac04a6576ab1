namespace MobileApp.Contracts.Enums
{
    /// <summary>
    /// Tells the app which input control to render for a question; zero is Unknown, so an unset
    /// value falls there.
    /// </summary>
    public enum ReportQuestionType
    {
        Unknown = 0,
        Text = 1,
        Number = 2,
        MultiChoice = 3,
        ModalInputList = 4,
        NumberComplex = 5,
        FullscreenPickerList = 6
    }
}
