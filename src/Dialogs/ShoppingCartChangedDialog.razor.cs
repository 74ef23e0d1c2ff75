/*
 * Shows a dialog listing, for each cart type, the items a purchase check flagged as warnings, and
 * lets the user either accept the changes or stop submitting the cart. OnInitializedAsync splits
 * the Responses parameter into one list per CartType. BuildRenderTree then draws a heading and a
 * table for each list. The two action buttons close the cascaded dialog instance with a cancel or
 * an Ok(true) result for the caller that opened it.
 */
using CaltaBex.Classes;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CaltaBex.Dialogs;

public class ShoppingCartChangedDialog : ComponentBase
{

    /// <summary>
    /// Dialog instance cascaded by MudBlazor; Cancel and Confirm close the dialog through it.
    /// </summary>
    [CascadingParameter]
    MudDialogInstance MudDialog { get; set; }

    /// <summary>
    /// Must be set before initialization, since GroupBy on a null source throws.
    /// </summary>
    [Parameter]
    public List<PurchaseResponseStatus> Responses { get; set; }

    /// <summary>
    /// Starts empty, not null, so the render loop has something to enumerate before
    /// OnInitializedAsync fills it.
    /// </summary>
    List<List<PurchaseResponseStatus>> responsesByCartType = new List<List<PurchaseResponseStatus>>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "Gutters", false);
        builder.AddAttribute(2, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudContainer>(3);
            content.AddAttribute(4, "Style", "max-height: 500px; overflow-y: scroll; width: 100%");
            content.AddAttribute(5, "ChildContent", (RenderFragment)(container =>
            {
                // One heading and one table per cart type; with no responses nothing is drawn
                // between the buttons.
                foreach (var cartResponses in responsesByCartType)
                {
                    container.OpenComponent<MudText>(6);
                    container.AddAttribute(7, "ChildContent", (RenderFragment)(text =>
                    {
                        // Each group from GroupBy has at least one element, so FirstOrDefault
                        // always finds the cart type shared by the whole list.
                        text.AddContent(8, cartResponses.FirstOrDefault().CartType);
                    }));
                    container.CloseComponent();

                    container.OpenComponent<MudTable<PurchaseResponseStatus>>(9);
                    // Only Warning rows are listed, so a cart type with no warnings still gets its
                    // heading above an empty table.
                    container.AddAttribute(10, "Items", cartResponses.Where(r => r.Severity == Severity.Warning));
                    container.AddAttribute(11, "Hover", true);
                    container.AddAttribute(12, "Style", "padding-left: 10px; padding-right: 10px; padding-top: 20px; margin-bottom: 75px;");
                    container.AddAttribute(13, "HeaderContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudTh>(14);
                        header.AddAttribute(15, "Style", "width: 150px;");
                        header.AddAttribute(16, "ChildContent", (RenderFragment)(cell => cell.AddContent(17, "Item Code")));
                        header.CloseComponent();
                        header.OpenComponent<MudTh>(19);
                        header.AddAttribute(20, "ChildContent", (RenderFragment)(cell => cell.AddContent(21, "Reason")));
                        header.CloseComponent();
                    }));
                    container.AddAttribute(22, "RowTemplate", (RenderFragment<PurchaseResponseStatus>)(context => row =>
                    {
                        row.OpenComponent<MudTd>(23);
                        row.AddAttribute(24, "ChildContent", (RenderFragment)(cell => cell.AddContent(25, context.ItemCode)));
                        row.CloseComponent();
                        row.OpenComponent<MudTd>(27);
                        row.AddAttribute(28, "ChildContent", (RenderFragment)(cell => cell.AddContent(29, context.Reason)));
                        row.CloseComponent();
                    }));
                    container.CloseComponent();
                }
            }));
            content.CloseComponent();
        }));
        builder.AddAttribute(30, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudButton>(31);
            // Cancel returns a cancelled DialogResult, which the caller can use to stop the cart
            // submission.
            actions.AddAttribute<MouseEventArgs>(32, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
            actions.AddAttribute(33, "ChildContent", (RenderFragment)(button => button.AddContent(34, "Cancel (Stops Cart Submission)")));
            actions.CloseComponent();
            actions.OpenComponent<MudButton>(36);
            actions.AddAttribute(37, "Color", Color.Primary);
            actions.AddAttribute<MouseEventArgs>(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Confirm));
            actions.AddAttribute(39, "ChildContent", (RenderFragment)(button => button.AddContent(40, "Accept Changes")));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Keeps the order in which each cart type first appears: responses of types A, B, A give
        // [[A, A], [B]]. No await is needed, so the lists are ready before the first render.
        responsesByCartType = Responses.GroupBy(r => r.CartType)
            .Select(grp => grp.ToList())
            .ToList();
    }

    void Cancel()
    {
        MudDialog.Close(DialogResult.Cancel());
    }

    void Confirm()
    {
        // The caller can tell acceptance from cancellation by the Ok result carrying true.
        MudDialog.Close(DialogResult.Ok(true));
    }



}
