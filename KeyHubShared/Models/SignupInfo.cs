/*
 * Carries what the online application gathers: business and contact details, separate bill-to and
 * ship-to addresses, licence and location numbers, type flags and statement preferences. The class
 * only holds values and checks none of them.
 */
namespace KeyHubShared.Models;

/// <summary>
/// An online application for a new customer account.
/// </summary>
public class SignupInfo
{
    public string BusinessName { get; set; }
    public string Phone { get; set; }
    public string Fax { get; set; }
    public string Email { get; set; }
    public string BillToAddress { get; set; }
    public string BillToCity { get; set; }
    public string BillToState { get; set; }
    public string BillToZip { get; set; }
    /// <summary>
    /// The ship-to address is kept apart from bill-to, and nothing here copies one into the other
    /// when they match.
    /// </summary>
    public string ShipToAddress { get; set; }
    public string ShipToCity { get; set; }
    public string ShipToState { get; set; }
    public string ShipToZip { get; set; }
    public string OffOwnName { get; set; }
    public string OffOwnPosition { get; set; }
    public string AuthBuyerName { get; set; }
    public string AuthBuyerPhone { get; set; }
    public string APContactName { get; set; }
    public string APContactPhone { get; set; }
    /// <summary>
    /// These identifiers are strings, so leading zeros and letters survive as entered.
    /// </summary>
    public string DEANo { get; set; }
    public string HINNo { get; set; }
    public string StateLicenseNo { get; set; }
    public string SoldToGLN { get; set; }
    public string ShipToGLN { get; set; }
    /// <summary>
    /// Each of these flags is an independent bool, so any number of them may be set at once.
    /// </summary>
    public bool BTRetail { get; set; }
    public bool BTWhlsr { get; set; }
    public bool BTVet { get; set; }
    public bool BTInstitutional { get; set; }
    public bool BTHospital { get; set; }
    public bool BTLTC { get; set; }
    public bool BTMail { get; set; }
    public bool Specialty { get; set; }
    /// <summary>
    /// MonthlyStmt, StmtEmail and StmtUSPS are independent; nothing here ties the two delivery
    /// flags to MonthlyStmt.
    /// </summary>
    public bool MonthlyStmt { get; set; }
    public bool StmtEmail { get; set; }
    public bool StmtUSPS { get; set; }
    /// <summary>
    /// The form shows it read-only, so it is the day the application is filled in.
    /// </summary>
    public DateTime DateSubmitted { get; set; } = DateTime.Today;
}
