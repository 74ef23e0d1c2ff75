/*
 * Stands in for the store API server's Invoice routes, which can't be had here: invoice history
 * (filtered by invoice number, date range and NDC), an invoice's lines at today's prices, the open
 * invoices, and the invoice PDF, T3 PDF and T3 xlsx (made by Documents from the invoice's data and
 * answered as a JSON byte array); and Payment/MarkInvoicesPaid, which the payment confirmation page
 * calls to record a payment against its invoices, over StoreData.
 */
using System.Globalization;
using KeyHubShared.Classes;
using Serilog;

namespace StoreApi;

public static class InvoiceRoutes
{
    public static void MapInvoiceRoutes(this WebApplication app)
    {
        var invoice = app.MapGroup("/Invoice");

        // The lines are left out; GetInvoiceBodyHistory gives them. Dates come in the storefront's culture.
        invoice.MapGet("GetInvoiceHeaderHistory", (StoreData store, string? customerNo, string? invoiceNo, string? startDate,
            string? endDate, string? ndc) =>
        {
            lock (store.Sync)
            {
                var customer = store.Customer(customerNo);
                if (customer == null)
                {
                    return Results.NotFound();
                }

                var start = ParseDate(startDate);
                var end = ParseDate(endDate);
                var ndcDigits = ndc?.Replace("-", "").Trim();
                return Results.Ok(store.Invoices
                    .Where(i => i.CustomerNo == customer.CustomerNo)
                    .Where(i => string.IsNullOrWhiteSpace(invoiceNo) || i.InvoiceNo.Contains(invoiceNo.Trim(), StringComparison.OrdinalIgnoreCase))
                    .Where(i => start == null || i.InvoiceDate >= start.Value.Date)
                    .Where(i => end == null || i.InvoiceDate < end.Value.Date.AddDays(1))
                    .Where(i => string.IsNullOrEmpty(ndcDigits) || i.Lines.Any(l => store.Item(l.ItemCode)!.NDC.Replace("-", "").Contains(ndcDigits)))
                    .OrderByDescending(i => i.InvoiceDate).ThenByDescending(i => i.InvoiceNo)
                    .Select(i => store.ToInvoice(i, false, null))
                    .ToList());
            }
        });

        invoice.MapGet("GetInvoiceBodyHistory", (StoreData store, string? customerNo, string? invoiceNo, string? priceFile) =>
        {
            lock (store.Sync)
            {
                var customer = store.Customer(customerNo);
                var found = store.Invoice(customerNo, invoiceNo);
                if (customer == null || found == null)
                {
                    return Results.NotFound();
                }

                return Results.Ok(store.ToInvoice(found, true, string.IsNullOrWhiteSpace(priceFile) ? customer.PriceLevel : priceFile));
            }
        });

        // Invoices, finance charges and credits with a balance left.
        invoice.MapGet("GetOpenInvoices", (StoreData store, string? customerNo) =>
        {
            lock (store.Sync)
            {
                var customer = store.Customer(customerNo);
                if (customer == null)
                {
                    return Results.NotFound();
                }

                return Results.Ok(store.Invoices
                    .Where(i => i.CustomerNo == customer.CustomerNo && i.Balance != 0)
                    .OrderBy(i => i.InvoiceDate)
                    .Select(i => store.ToInvoice(i, false, null))
                    .ToList());
            }
        });

        invoice.MapGet("GetInvoiceFile", (StoreData store, string? invoiceNo, string? customerNo) =>
            Document(store, customerNo, new[] { invoiceNo }, (invoices, customer) => Documents.InvoicePdf(invoices[0], customer)));

        invoice.MapGet("GetT3File", (StoreData store, string? invoiceNo, string? customerNo) =>
            Document(store, customerNo, new[] { invoiceNo }, (invoices, customer) => Documents.T3Pdf(invoices[0], customer)));

        invoice.MapGet("GetT3ExcelFile", (StoreData store, string[] invoiceNos, string? customerNo) =>
            Document(store, customerNo, invoiceNos, Documents.T3Excel));

        // The page hands the invoices paid; each one of the customer's is left with no balance.
        app.MapPost("/Payment/MarkInvoicesPaid", (StoreData store, WebPaymentTransaction payment) =>
        {
            lock (store.Sync)
            {
                var customer = store.Customer(payment.CustomerNo);
                if (customer == null)
                {
                    return Results.NotFound();
                }

                store.Payments.Add(payment);
                var paid = (payment.Invoices ?? new List<string>())
                    .Select(no => store.Invoice(customer.CustomerNo, no)).OfType<StoreInvoice>().ToList();
                foreach (var found in paid)
                {
                    found.Balance = 0;
                }
                Log.Information("Store API stand-in: {Customer} paid {Amount} by {Method} {CardNo}, transaction {Transaction}; invoices marked paid: {Invoices}",
                    customer.CustomerNo, payment.PaymentAmount, payment.PaymentMethod, payment.CheckCardNo, payment.TransactionID,
                    string.Join(", ", paid.Select(i => i.InvoiceNo)));
                return Results.Ok();
            }
        });
    }

    private static DateTime? ParseDate(string? value) =>
        DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : null;

    /// <summary>The document of the customer's invoices (all of them must be found), as a JSON byte array.</summary>
    private static IResult Document(StoreData store, string? customerNo, IEnumerable<string?> invoiceNos,
        Func<List<KeyHubShared.Models.Invoice>, KeyHubShared.Models.WebCustomer, byte[]> make)
    {
        lock (store.Sync)
        {
            var customer = store.Customer(customerNo);
            var invoices = invoiceNos.Select(no => store.Invoice(customerNo, no)).ToList();
            if (customer == null || invoices.Count == 0 || invoices.Any(i => i == null))
            {
                return Results.NotFound();
            }

            return Results.Ok(make(invoices.Select(i => store.ToInvoice(i!, true, null)).ToList(), store.ToWebCustomer(customer)));
        }
    }
}
