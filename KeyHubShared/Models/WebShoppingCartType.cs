namespace KeyHubShared.Models;

/// <summary>
/// The kind of a shopping cart; items that must ship apart get a cart of their own kind.
/// </summary>
public enum WebShoppingCartType
{
    Normal = 0,
    C2,
    Refrigerated,
    Ground,
    C2StockIn
}
