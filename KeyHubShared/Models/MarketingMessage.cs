namespace KeyHubShared.Models;

/// <summary>
/// A message shown, between GoLiveTime and EndTime, to customers of the listed sales divisions.
/// </summary>
public class MarketingMessage
{
    public string MessageHTML { get; set; }
    public List<string> CustomerDivision { get; set; } = new();
    public DateTime GoLiveTime { get; set; }
    public DateTime EndTime { get; set; }
}
