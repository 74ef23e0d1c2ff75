namespace KeyHubShared.Models;

/// <summary>
/// The short form of an item that the search box and Quick Order match typed text against.
/// </summary>
public class ItemCacheRecord
{
    public string ItemCode { get; set; }
    public string NDC { get; set; }
    public string NormalizedDescription { get; set; }
    public string Size { get; set; }
    public string Strength { get; set; }
    public string AutoCompleteString { get; set; }

    public WebItem ConvertToNewWebItem() => new WebItem
    {
        ItemCode = ItemCode,
        NDC = NDC,
        NormalizedDescription = NormalizedDescription,
        Size = Size,
        Strength = Strength
    };
}
