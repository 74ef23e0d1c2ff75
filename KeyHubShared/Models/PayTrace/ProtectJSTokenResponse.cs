namespace KeyHubShared.Models.PayTrace;

/// <summary>
/// What protect.js hands back for the entered card: message holds "hpf_token" and "enc_key".
/// </summary>
public class ProtectJSTokenResponse
{
    public Dictionary<string, string> message { get; set; }
}
