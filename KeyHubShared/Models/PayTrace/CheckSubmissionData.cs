/*
 * Holds what a check payment needs: the same shape as ProtectJSSubmissionData, with the bank
 * account in place of the card token and key.
 */
namespace KeyHubShared.Models.PayTrace;

/// <summary>
/// An ACH (check) payment of invoices.
/// </summary>
public class CheckSubmissionData
{
    public decimal amount { get; set; }
    public Check check { get; set; }
    public string oAuthToken { get; set; }
    public BillingAddress billing_address { get; set; }
    public string customerNo { get; set; }
    public List<string> invoices { get; set; }
    public string email { get; set; }
}
