namespace KeyHubShared.Models.PayTrace;

/// <summary>
/// A card payment of invoices, sent with the protect.js token and key.
/// </summary>
public class ProtectJSSubmissionData
{
    public decimal amount { get; set; }
    public string hpf_token { get; set; }
    public string enc_key { get; set; }
    public string oAuthToken { get; set; }
    public BillingAddress billing_address { get; set; }
    public string customerNo { get; set; }
    public List<string> invoices { get; set; }
    public string email { get; set; }
}
