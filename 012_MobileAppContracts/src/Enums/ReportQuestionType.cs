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
        FullscreenPickerList = 6,

        // The names the app reads (its template selectors, answer checks and save) for the same
        // seven types; each switch keeps its labels apart.
        NotSet = Unknown,
        TextField = Text,
        TextBox = Text,
        PlayerField = Number,
        RichEditTextBox = Number,
        Dropdown = MultiChoice,
        Integer = MultiChoice,
        ModalListInput = ModalInputList,
        MultilineString = ModalInputList,
        Comment = ModalInputList,
        Complex = NumberComplex,
        OfficialField = NumberComplex,
        SectionLink = NumberComplex,
        FullscreenPicker = FullscreenPickerList,
        Picklist = FullscreenPickerList,
        Multiselect = FullscreenPickerList
    }
}
