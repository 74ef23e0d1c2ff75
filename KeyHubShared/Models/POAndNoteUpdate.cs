/*
 * A customer PO number and an order note, updated together.
 */
namespace KeyHubShared.Models;

public class POAndNoteUpdate
{
    public string PO { get; set; }
    public string Note { get; set; }
}
