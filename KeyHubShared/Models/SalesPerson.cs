/*
 * Contact details of the representative held in WebCustomer.SalesPerson; DirectNumber and
 * Extension are kept as separate strings.
 */
namespace KeyHubShared.Models;

/// <summary>
/// The customer's representative.
/// </summary>
public class SalesPerson
{
    public string SalesPersonNo { get; set; }
    public string UDF_SALES_DIV { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string DirectNumber { get; set; }
    public string Extension { get; set; }
}
