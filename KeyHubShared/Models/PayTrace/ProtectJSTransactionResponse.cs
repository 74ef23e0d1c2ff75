/*
 * Outcome of a card payment: a success flag and status message.
 */
namespace KeyHubShared.Models.PayTrace;

public class ProtectJSTransactionResponse
{
    public bool success { get; set; }
    public string status_message { get; set; }
}
