/*
 * A household record: its address ID, completion ID, status, string history, constituents and
 * contact items.
 */
using System.Collections.Generic;

public class household
{
    public int CompletedID { get; set; }
    public int AddressID { get; set; }
    public List<constituent> Constituents { get; set; }
    public string Status { get; set; }
    public List<string> History { get; set; }
    public List<contactitems> ContactItems { get; set; }
}
