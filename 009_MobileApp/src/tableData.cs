/// <summary>
/// One coded text entry: a type, an integer code and its text.
/// </summary>
public class tableData
{
    public string Type { get; set; }
    public int Code { get; set; }
    public string Text { get; set; }
}
