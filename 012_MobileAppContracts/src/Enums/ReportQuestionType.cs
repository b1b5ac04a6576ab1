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

        // The other types the app reads (its template selectors, answer checks and save).
        PlayerField = 7,
        OfficialField = 8,
        Integer = 9,
        RichEditTextBox = 10,
        SectionLink = 11,
        Multiselect = 12,

        // Other names the app reads for the same types: a text field or box is the text input, a
        // dropdown the single choice of options, a multi-line string or comment list the entries
        // added through the modal input, a picklist the full-screen picker.
        NotSet = Unknown,
        TextField = Text,
        TextBox = Text,
        Dropdown = MultiChoice,
        ModalListInput = ModalInputList,
        MultilineString = ModalInputList,
        Comment = ModalInputList,
        Complex = NumberComplex,
        FullscreenPicker = FullscreenPickerList,
        Picklist = FullscreenPickerList
    }
}
