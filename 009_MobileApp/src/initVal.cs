/// <summary>
/// Pairs a message string with an integer code.
/// </summary>
public class initVal
{
    public string Message { get; set; }
    public int Code { get; set; }
}
