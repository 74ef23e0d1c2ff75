/*
 * Confirms a placed order inside a MudBlazor dialog and asks whether to open a printable copy. The
 * two buttons end the dialog in different ways: Back To KeyStore cancels it, and Open closes it
 * with an Ok result carrying true. Whoever shows the dialog can therefore read which button was
 * pressed from the returned DialogResult.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

using MudBlazor;

namespace CaltaBex.Shared;

public class PrintOrderDialog : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
        __builder.OpenComponent<MudDialog>(0);
        __builder.AddAttribute(1, "DialogContent", (RenderFragment)(__builder2 => {
            __builder2.OpenComponent<MudText>(2);
            // pre-line turns the newlines in the message into line breaks and collapses the
            // indentation spaces that follow them.
            __builder2.AddAttribute(3, "Style", "white-space: pre-line");
            __builder2.AddAttribute(4, "ChildContent", (RenderFragment)(__builder3 => {
#pragma warning disable ASP0006
                __builder3.AddMarkupContent(5, "Successfully placed order!\n            \n            You will receive a confirmation email once your order has been processed.\n            \n            Open a printable copy of the items you ordered?");
#pragma warning restore ASP0006
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.AddAttribute(6, "DialogActions", (RenderFragment)(__builder2 => {
            __builder2.OpenComponent<MudButton>(7);
            __builder2.AddAttribute(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs __e) => Cancel()));
            __builder2.AddAttribute(9, "ChildContent", (RenderFragment)(__builder3 => {
                __builder3.AddContent(10, "Back To KeyStore");
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(11, "\n        ");
            __builder2.OpenComponent<MudButton>(12);
            __builder2.AddAttribute(13, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 4H5c-1.11 0-2 .9-2 2v12c0 1.1.89 2 2 2h4v-2H5V8h14v10h-4v2h4c1.1 0 2-.9 2-2V6c0-1.1-.89-2-2-2zm-7 6l-4 4h3v6h2v-6h3l-4-4z\"/>");
            __builder2.AddAttribute(14, "Color", Color.Primary);
            __builder2.AddAttribute(15, "IconColor", Color.Secondary);
            __builder2.AddAttribute(16, "Variant", Variant.Outlined);
            __builder2.AddAttribute(17, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, (MouseEventArgs __e) => Download()));
            __builder2.AddAttribute(18, "ChildContent", (RenderFragment)(__builder3 => {
                __builder3.AddContent(19, "Open");
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// MudBlazor fills this in when the component is shown through its dialog service, and both
    /// Download and Cancel depend on it.
    /// </summary>
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }

    /// <summary>
    /// Closes with Ok(true) rather than cancelling, so the result's Canceled flag is false and its
    /// Data is true.
    /// </summary>
    private void Download() {
        MudDialog.Close(DialogResult.Ok(true));
    }
    /// <summary>
    /// Produces a result whose Canceled flag is true.
    /// </summary>
    private void Cancel() {
        MudDialog.Cancel();
    }
}
