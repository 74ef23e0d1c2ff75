namespace KeyHubShared.Models;

public class Invoice
{
    public string InvoiceNo { get; set; }
    /// <summary>
    /// "IN" invoice, "CM" credit memo, "FC" finance charge.
    /// </summary>
    public string InvoiceType { get; set; }
    public string CustomerNo { get; set; }
    public string CustomerPONo { get; set; }
    public DateTime InvoiceDate { get; set; }
    public DateTime InvoiceDueDate { get; set; }
    public decimal OrderTotal { get; set; }
    public decimal Balance { get; set; }
    public List<string> TrackingNos { get; set; }
    public List<InvoiceLine> Items { get; set; } = new();
    /// <summary>
    /// Whether Order History shows the lines.
    /// </summary>
    public bool ShowDetails { get; set; }
}
