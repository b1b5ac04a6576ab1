/// <summary>
/// One person's feedback ID, names, gender, status and age, with the age kept as text.
/// </summary>
public class constituent
{
    public int FeedbackID { get; set; }
    public string Surname { get; set; }
    public string GivenName { get; set; }
    public string Gender { get; set; }
    public string Age { get; set; }
    public string Status { get; set; }
}
