/*
 * Renders a horizontal banner that keeps scrolling through FilePaths. A timer adds 25 to
 * elapsedTime on every tick and asks for a re-render. Each render turns elapsedTime into a
 * starting image index and a fractional offset, then draws eight images from that index onward.
 * Only the first image slides left by the offset, up to one padded image width, so the strip moves
 * on without a jump when the index advances. The timer is released when the component is removed.
 */
using Microsoft.AspNetCore.Components;

using MudBlazor;

namespace CaltaBex.Shared;

public class ScrollingImagesSection : ComponentBase, IDisposable
{
    private MudContainer scrollBody;
    private int displayedImagesCount;
    private int index;
    private float elapsedTime;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
        __builder.OpenComponent<MudContainer>(0);
        __builder.AddAttribute(1, "Class", "scroll-section-body");
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 => {
#pragma warning disable ASP0006
            __builder2.AddMarkupContent(3, "<div class=\"scroll-section-image-mask\"></div>\n    ");
#pragma warning restore ASP0006
            __builder2.OpenElement(4, "div");
            __builder2.AddAttribute(5, "class", "scroll-section-image-container");



            // One image step lasts (ImageWidth + 40) * 10 = 3400 units of elapsedTime, so at 25
            // per tick the index advances every 136 ticks. For example, elapsedTime 5100 gives
            // 5100 / 3400 = 1.5, which makes index 1 and offset 0.5.
            index = (int)(elapsedTime / ((ImageWidth + 40) * 10));
            var offset = (elapsedTime / ((ImageWidth + 40) * 10)) % 1;


            for (var i = 0; i < displayedImagesCount; i++) {
                // The modulo wraps the index so the eight slots cycle through the list: with three
                // paths and index 1, the slots show 1, 2, 0, 1, 2, 0, 1, 2. An empty FilePaths
                // makes this a division by zero, so at least one path is required.
                var imageIndex = (i + index) % FilePaths.Count;
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "style", $"height: 100%;z-index: 1;position: relative;");
                __builder2.AddAttribute(8, "class", "d-inline-flex");
                if(i == 0) {
                    __builder2.OpenComponent<MudImage>(9);
                    // Only the first image is shifted. Offset 0.5 gives margin-left -170px, and
                    // the shift grows from 0 to just under one padded image width (340px) before
                    // the index advances and it returns to 0.
                    __builder2.AddAttribute(10, "Style", "position: relative; z-index: 1; overflow-x:clip; padding:20px; margin-left:-" + (int)(offset * (ImageWidth + 40)) + "px");
                    __builder2.AddAttribute(11, "Src", FilePaths[imageIndex]);
                    __builder2.AddAttribute(12, "Width", ImageWidth);
                    __builder2.AddAttribute(13, "Fluid", false);
                    __builder2.AddAttribute(14, "ObjectFit", ObjectFit.Contain);
                    __builder2.CloseComponent();
                }
                else {
                    __builder2.OpenComponent<MudImage>(15);
                    __builder2.AddAttribute(16, "ObjectFit", ObjectFit.Contain);
                    __builder2.AddAttribute(17, "Fluid", false);
                    __builder2.AddAttribute(18, "Style", "position: relative;z-index: 1; overflow-x:clip; padding: 20px;");
                    __builder2.AddAttribute(19, "Src", FilePaths[imageIndex]);
                    __builder2.AddAttribute(20, "Width", ImageWidth);
                    __builder2.CloseComponent();
                }
                __builder2.CloseElement();
            }
            __builder2.CloseElement();
        }
        ));
        __builder.AddComponentReferenceCapture(21, __value => {
            scrollBody = (MudBlazor.MudContainer)__value;
        }
        );
        __builder.CloseComponent();
#pragma warning disable ASP0006
        __builder.AddMarkupContent(22, "\n\n");
        __builder.AddMarkupContent(23, "<style>\n    .scroll-section-body{\n        position: relative;\n        overflow-x: hidden;\n        overflow-y: hidden;\n        z-index: 0;\n        background: linear-gradient(to left, rgba(255, 255, 255, 0) 1%, rgba(255, 255, 255, 1)2%, rgba(255, 255, 255, 1)98%, rgba(255, 255, 255, 0)99%);\n        border-radius:30px;\n        margin: auto;\n        padding: 0px;\n    }\n    \n    .scroll-section-image-mask{\n        position: absolute;\n        z-index:100; \n        overflow-x: hidden; \n        background: linear-gradient(to left, rgba(255, 255, 255, 1) 1%, rgba(255, 255, 255, 0)5%, rgba(255, 255, 255, 0)95%, rgba(255, 255, 255, 1)99%);\n        margin: 0px; \n        padding: 0px;\n        height: 100%;\n        width: 100%;\n    }\n\n    .scroll-section-image-container{\n        position: relative;\n        overflow-x: hidden; \n        margin: 0px; \n        padding: 0px;\n        width: 300%;\n        height: 250px;\n        display: flex;\n        align-items: center;\n        z-index: 1;\n    }\n</style>");
#pragma warning restore ASP0006
    }

    [Parameter]
    public List<string> FilePaths { get; set; }

    private System.Timers.Timer timer = new System.Timers.Timer();

    /// <summary>
    /// elapsedTime counts ticks rather than measuring time, so changing this interval without
    /// changing the increment in Scroll changes the real-time scroll speed.
    /// </summary>
    protected override Task OnInitializedAsync() {
        timer.Interval = 25;
        timer.Elapsed += Scroll;
        timer.Start();
        this.displayedImagesCount = 8;
        return base.OnInitializedAsync();
    }

    private void Scroll(object sender, System.Timers.ElapsedEventArgs e) {
        elapsedTime += 25;
        // StateHasChanged re-runs BuildRenderTree, which is where the index and offset are
        // recomputed from elapsedTime.
        StateHasChanged();
    }

    public void Dispose() => timer.Dispose();

    private int ImageWidth { get; set; } = 300;

}
