namespace KeyHubShared.Models;

public class WebLogin
{
    public int WebLoginID { get; set; }
    public string Email { get; set; }
    public bool HasSeenPopup { get; set; }
    /// <summary>
    /// Set once the multi-factor check has passed.
    /// </summary>
    public bool IsAuthorized { get; set; }
}
