/*
 * Outcome of a check payment: a success flag and status message.
 */
namespace KeyHubShared.Models.PayTrace;

public class CheckResponse
{
    public bool success { get; set; }
    public string status_message { get; set; }
}
