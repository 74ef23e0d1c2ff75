/*
 * Stands in for PayTrace, the card and ACH billing service behind the store API server's Payment routes,
 * which can't be had here. It hands out a random OAuth token and ProtectJS client key and answers unpaid:
 * the registered DecliningPaymentGateway declines every card and ACH transaction with a status message.
 * Only test code may register a gateway that approves. The success e-mail is kept and printed (StoreData.SendEmail).
 */
using System.Globalization;
using System.Security.Cryptography;
using KeyHubShared.Models.PayTrace;
using Serilog;

namespace StoreApi;

/// <summary>
/// Decides whether a payment goes through.
/// </summary>
public interface IPaymentGateway
{
    bool Approves { get; }
}

public class DecliningPaymentGateway : IPaymentGateway
{
    public bool Approves => false;
}

public static class PayTraceRoutes
{
    private const string DeclineCode = "102";

    private static readonly CultureInfo Money = CultureInfo.GetCultureInfo("en-US");

    public static void MapPayTraceRoutes(this WebApplication app)
    {
        var payment = app.MapGroup("/Payment");

        payment.MapGet("GetPayTraceOAuthToken", () => RandomHex(32));

        payment.MapGet("GetPayTraceProtectJSClientKey", (string oAuthToken) =>
            new ProtectJSClientKey { clientKey = RandomHex(48) });

        payment.MapPost("SubmitPayTraceTransaction", (ProtectJSSubmissionData data, IPaymentGateway gateway) =>
        {
            var (success, message) = Decide(gateway, "card", data.amount, data.customerNo, data.invoices);
            return new ProtectJSTransactionResponse { success = success, status_message = message };
        });

        payment.MapPost("SubmitPayTraceACHTransaction", (CheckSubmissionData data, IPaymentGateway gateway) =>
        {
            var (success, message) = Decide(gateway, "check", data.amount, data.customerNo, data.invoices);
            return new CheckResponse { success = success, status_message = message };
        });

        payment.MapGet("SendSuccessfulTransactionEmail", (StoreData store, string customerNo, string arDivisionNo, string invoiceList) =>
        {
            lock (store.Sync)
            {
                store.SendEmail(customerNo, "Payment received",
                    $"Payment received from customer {customerNo} (AR division {arDivisionNo}) for invoices {invoiceList}.");
            }
            return Results.Ok();
        });
    }

    private static (bool Success, string Message) Decide(IPaymentGateway gateway, string kind, decimal amount, string customerNo, List<string> invoices)
    {
        var total = amount.ToString("C2", Money);
        var message = gateway.Approves
            ? $"Your {kind} payment of {total} was approved. Transaction ID: {RandomNumberGenerator.GetInt32(100_000_000, 1_000_000_000)}"
            : $"Your {kind} payment of {total} was declined (response code {DeclineCode}): the transaction was not approved.";
        Log.Information("PayTrace stand-in: {Message} Customer {CustomerNo}, invoices {Invoices}",
            message, customerNo, string.Join(",", invoices ?? new List<string>()));
        return (gateway.Approves, message);
    }

    private static string RandomHex(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
}
