/*
 * Links a customer number to one favorite item code.
 */
namespace KeyHubShared.Models;

public class FavoriteStoreItem
{
    public string CustomerNo { get; set; }
    public string ItemCode { get; set; }
}
