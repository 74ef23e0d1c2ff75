/*
 * A titled carousel of item cards, ItemsPerSlide to a slide. LoadOptions lays the items out again,
 * for a caller that has just handed over new items.
 */
using KeyHubShared.Models;
using Microsoft.AspNetCore.Components;

namespace CaltaBex.Shared;

public partial class ItemCarousel
{
    private const int ItemsPerSlide = 4;
    private List<List<WebItem>> _slides = new();

    [Parameter] public List<WebItem> Items { get; set; } = new();
    [Parameter] public string Title { get; set; }
    [Parameter] public bool IsSuggested { get; set; }

    protected override void OnParametersSet() => _slides = Items.Chunk(ItemsPerSlide).Select(slide => slide.ToList()).ToList();

    public void LoadOptions()
    {
        OnParametersSet();
        StateHasChanged();
    }
}
