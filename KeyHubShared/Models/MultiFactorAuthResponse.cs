namespace KeyHubShared.Models;

public class MultiFactorAuthResponse
{
    public bool Valid { get; set; }
    /// <summary>
    /// The hash to keep, which validates this browser next time.
    /// </summary>
    public string NewAuthHash { get; set; }
}
