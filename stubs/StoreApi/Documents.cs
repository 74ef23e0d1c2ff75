/*
 * TEMPORARY placeholder, replaced at merge by the store API stand-in's document generator: the
 * invoice and T3 PDFs and the T3 xlsx.
 */
using KeyHubShared.Models;

namespace StoreApi;

public static class Documents
{
    public static byte[] InvoicePdf(Invoice invoice, WebCustomer customer) => throw new NotImplementedException();

    public static byte[] T3Pdf(Invoice invoice, WebCustomer customer) => throw new NotImplementedException();

    public static byte[] T3Excel(List<Invoice> invoices, WebCustomer customer) => throw new NotImplementedException();
}
