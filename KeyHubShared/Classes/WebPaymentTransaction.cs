namespace KeyHubShared.Classes;

/// <summary>
/// A payment made through the hosted payment form, recorded against the invoices it pays.
/// </summary>
public class WebPaymentTransaction
{
    public string CustomerNo { get; set; }
    public List<string> Invoices { get; set; }
    public decimal PaymentAmount { get; set; }
    public string TransactionID { get; set; }
    /// <summary>
    /// The (masked) card or bank account number.
    /// </summary>
    public string CheckCardNo { get; set; }
    /// <summary>
    /// "Credit" or "Check".
    /// </summary>
    public string PaymentMethod { get; set; }
}
