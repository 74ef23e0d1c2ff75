/*
 * Shows a dialog of store tips as two expandable panels, one about Saturday shipping and one about
 * searching by strength. Each panel's open state lives in a field that the panel updates through
 * ExpandedChanged. After the first render the OpenPanel parameter chooses one panel to expand. The
 * component then re-renders and tells the captured panels container to update.
 */
using CaltaBex.Shared.Tutorials;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CaltaBex.Dialogs;

public class TutorialDialog : ComponentBase
{
    [CascadingParameter]
    MudDialogInstance MudDialog { get; set; }

    /// <summary>
    /// Accepted values are "Search" and "SaturdayShipping"; any other value, null included, leaves
    /// both panels collapsed.
    /// </summary>
    [Parameter]
    public string OpenPanel { get; set; }

    /// <summary>
    /// Assigned by the reference capture during rendering, so it is only usable after the first
    /// render.
    /// </summary>
    private MudExpansionPanels ExpansionPanels { get; set; }

    /// <summary>
    /// Two-way bound to the panel's Expanded state, so a re-render keeps whatever the user last
    /// toggled.
    /// </summary>
    bool _searchOpen;
    bool _saturdayShippingPromotionOpen;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(2);
            content.AddAttribute(3, "Align", Align.Center);
            content.AddAttribute(4, "Typo", Typo.h4);
            content.AddAttribute(5, "Style", "text-underline: 1; padding-bottom: 15px;");
            content.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(7, "Key Store Tips")));
            content.CloseComponent();

            content.OpenComponent<MudExpansionPanels>(9);
            content.AddAttribute(10, "ChildContent", (RenderFragment)(panels =>
            {
                panels.OpenComponent<MudExpansionPanel>(11);
                panels.AddAttribute(12, "Expanded", _saturdayShippingPromotionOpen);
                panels.AddAttribute<bool>(13, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, value => _saturdayShippingPromotionOpen = value));
                panels.AddAttribute(14, "TitleContent", (RenderFragment)(title =>
                {
                    title.OpenElement(15, "div");
                    title.AddAttribute(16, "class", "d-flex");
                    title.OpenComponent<MudImage>(17);
                    title.AddAttribute(18, "Src", "Images/HolidayHours.jpg");
                    title.CloseComponent();
                    title.CloseElement();
                }));
                panels.AddAttribute(19, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.OpenComponent<SaturdayShippingTutorial>(20);
                    panel.CloseComponent();
                }));
                panels.CloseComponent();

                panels.OpenComponent<MudExpansionPanel>(22);
                panels.AddAttribute(23, "Expanded", _searchOpen);
                panels.AddAttribute<bool>(24, "ExpandedChanged", EventCallback.Factory.Create<bool>(this, value => _searchOpen = value));
                panels.AddAttribute(25, "TitleContent", (RenderFragment)(title =>
                {
                    title.OpenElement(26, "div");
                    title.AddAttribute(27, "class", "d-flex");
                    title.OpenComponent<MudText>(28);
                    title.AddAttribute(29, "ChildContent", (RenderFragment)(text => text.AddContent(30, "Search By Strength")));
                    title.CloseComponent();
                    title.CloseElement();
                }));
                panels.AddAttribute(31, "ChildContent", (RenderFragment)(panel =>
                {
                    panel.OpenComponent<SearchTut>(32);
                    panel.CloseComponent();
                }));
                panels.CloseComponent();
            }));
            // Captures the panels container so OnAfterRender can call UpdateAllAsync on it.
            content.AddComponentReferenceCapture(33, value => ExpansionPanels = (MudExpansionPanels)value);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnAfterRender(bool firstRender)
    {
        // Runs only once, so later re-renders do not reopen a panel the user has closed.
        if(firstRender)
        {
            switch (OpenPanel)
            {
                case "Search":
                    _searchOpen = true;
                    break;

                case "SaturdayShipping":
                    _saturdayShippingPromotionOpen = true;
                    break;
            }

            // The fields changed after rendering, so a new render is needed to pass Expanded true
            // to the chosen panel.
            StateHasChanged();
            // Runs here instead of in OnInitialized because the container reference does not exist
            // until the first render has finished.
            ExpansionPanels.UpdateAllAsync();
        }
    }



}
