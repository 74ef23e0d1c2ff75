namespace KeyHubShared.Models.PayTrace;

/// <summary>
/// The bank account an ACH (check) payment draws on.
/// </summary>
public class Check
{
    public string account_number { get; set; }
    public string routing_number { get; set; }
}
