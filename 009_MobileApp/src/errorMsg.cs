/// <summary>
/// An error code and description, named as in OAuth error responses.
/// </summary>
public class errorMsg
{
    public string error { get; set; }
    public string error_description { get; set; }
}
