namespace KeyHubShared.Models;

/// <summary>
/// One item of a cart to update or remove in a batch.
/// </summary>
public class WebCartAddUpdateItem
{
    public WebShoppingCart WebCart { get; set; }
    public WebItem WebItem { get; set; }
    public string Command { get; set; }
}
