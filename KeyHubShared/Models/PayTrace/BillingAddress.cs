/*
 * The payer's address, sent with both card and check payment submissions.
 */
namespace KeyHubShared.Models.PayTrace;

public class BillingAddress
{
    public string name { get; set; }
    public string street_address { get; set; }
    public string street_address2 { get; set; }
    public string city { get; set; }
    public string state { get; set; }
    public string zip { get; set; }
}
