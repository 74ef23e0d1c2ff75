namespace KeyHubShared.Models;

/// <summary>
/// A customer account that a web login may buy for.
/// </summary>
public class WebCustomer
{
    /// <summary>
    /// Controlled substance access ends once the dispense report on file is this many days old.
    /// </summary>
    private const int DispenseReportValidDays = 365;

    public int WebLoginCustomerID { get; set; }
    public string CustomerNo { get; set; }
    public string ARDivisionNo { get; set; }
    public string CustomerName { get; set; }
    public string ShipToAddress1 { get; set; }
    public string ShipToAddress2 { get; set; }
    public string ShipToAddress3 { get; set; }
    public string ShipToCity { get; set; }
    public string ShipToState { get; set; }
    public string PriceLevel { get; set; }
    public string AllocationGroup { get; set; }
    public string Chain { get; set; }
    public string SalespersonNo { get; set; }
    public SalesPerson SalesPerson { get; set; }
    public bool CanViewWebProducts { get; set; }
    public bool CanViewWebPayments { get; set; }
    /// <summary>
    /// Approved for schedule II (CII) controlled substances.
    /// </summary>
    public bool CanPurchaseC2 { get; set; }
    /// <summary>
    /// Approved for schedule III to V (CIII-V) controlled substances.
    /// </summary>
    public bool CanPurchaseC3To5 { get; set; }
    public DateTime? DispenseReportDate { get; set; }

    public bool C2Eligible() => CanPurchaseC2 && HasCurrentDispenseReport();

    /// <summary>
    /// An item that is not controlled is always allowed; a controlled one needs the approval for
    /// its schedule and a current dispense report.
    /// </summary>
    public AllowedItemTypeResult AllowedItemType(WebItem item)
    {
        var valid = item.DEASchedule switch
        {
            2 => C2Eligible(),
            >= 3 and <= 5 => CanPurchaseC3To5 && HasCurrentDispenseReport(),
            _ => true
        };
        return new AllowedItemTypeResult { Valid = valid };
    }

    private bool HasCurrentDispenseReport() =>
        DispenseReportDate != null && (DateTime.Today - DispenseReportDate.Value).TotalDays < DispenseReportValidDays;
}
