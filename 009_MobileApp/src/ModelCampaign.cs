/*
 * Property bags for a campaign and its nested start/end date pair. The dates are nullable, so
 * absent values stay null instead of taking a default date.
 */
using System;

public class campaign
{
    public int CampaignID { get; set; }
    public int ElectorateID { get; set; }
    public string Name { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public DateTime? LastUpdated { get; set; }
    public int DivType { get; set; }
    public string DivisionName { get; set; }
    public string State { get; set; }
    public bool Active { get; set; }
    public string TalkingPoints { get; set; }
    public int CampaignType { get; set; }
    /// <summary>
    /// A separate start/end pair, independent of StartDate and EndDate above.
    /// </summary>
    public dateVal DateComplete { get; set; }
}

public class dateVal
{
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
}
