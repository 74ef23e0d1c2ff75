namespace KeyHubShared.Models.PayTrace;

/// <summary>
/// One reason protect.js gives for refusing the entered card fields.
/// </summary>
public class ProtectJSValidationResponseReason
{
    public string description { get; set; }
}
