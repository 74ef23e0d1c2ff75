namespace KeyHubShared.Models.PayTrace;

/// <summary>
/// The client key that sets up PayTrace's protect.js. Member names are PayTrace's JSON names.
/// </summary>
public class ProtectJSClientKey
{
    public string clientKey { get; set; }
}
