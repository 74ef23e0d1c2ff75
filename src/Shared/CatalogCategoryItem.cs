/*
 * Renders a clickable catalog category tile: a rounded image above a centered title, wrapped in a
 * full-width text button. The button links through the Reload route to the search page filtered by
 * CategoryName. All content comes from the three parameters, and Image falls back to a placeholder
 * picture when none is given.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CaltaBex.Shared
{
    public class CatalogCategoryItem : ComponentBase
    {
        [Parameter]
        public string Title { get; set; } = "";

        /// <summary>
        /// Placed unaltered into the link, so it must already be in the form the search page
        /// expects.
        /// </summary>
        [Parameter]
        public string CategoryName { get; set; } = "";

        /// <summary>
        /// Default picture used by tiles whose category has no image of its own.
        /// </summary>
        [Parameter]
        public string Image { get; set; } = "Images/KSComingSoon.png";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            // xs 3 of MudBlazor's 12-column grid gives four tiles per row at every width.
            // max-width in the style below caps each tile at 220px.
            builder.AddAttribute(1, "xs", 3);
            builder.AddAttribute(2, "Style", "background-color: rgba(255,255,255,0.75); border-radius: 25px; max-width: 220px; margin-bottom: 160px; margin-top: 15px;");
            builder.AddAttribute(3, "Class", "catalog-category-item");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(tile =>
            {
                tile.OpenComponent<MudButton>(5);
                tile.AddAttribute(6, "FullWidth", true);
                tile.AddAttribute(7, "ButtonType", ButtonType.Button);
                tile.AddAttribute(8, "Variant", Variant.Text);
                // The search URL is nested inside the returnUrl query value. For example,
                // CategoryName "Gloves" yields \Reload?returnUrl=Search?category=Gloves, and
                // Reload is left to forward on to Search.
                tile.AddAttribute(9, "Href", "\\Reload?returnUrl=Search?category=" + CategoryName);
                tile.AddAttribute(10, "ChildContent", (RenderFragment)(button =>
                {
                    button.OpenComponent<MudGrid>(11);
                    button.AddAttribute(12, "Spacing", 2);
                    button.AddAttribute(13, "Justify", Justify.Center);
                    button.AddAttribute(14, "ChildContent", (RenderFragment)(grid =>
                    {
                        grid.OpenComponent<MudItem>(15);
                        grid.AddAttribute(16, "xs", 12);
                        grid.AddAttribute(17, "ChildContent", (RenderFragment)(imageItem =>
                        {
                            imageItem.OpenComponent<MudImage>(18);
                            // The large radius rounds the image into a circle or pill shape,
                            // whatever its size.
                            imageItem.AddAttribute(19, "Style", "border-radius: 125px; border: #5c636a solid 2px;");
                            imageItem.AddAttribute(20, "Src", Image);
                            imageItem.AddAttribute(21, "Fluid", true);
                            // ScaleDown keeps the whole image visible without enlarging small ones
                            // past their natural size.
                            imageItem.AddAttribute(22, "ObjectFit", ObjectFit.ScaleDown);
                            imageItem.CloseComponent();
                        }));
                        grid.CloseComponent();
                        grid.AddMarkupContent(23, "\n            ");
                        grid.OpenComponent<MudItem>(24);
                        grid.AddAttribute(25, "xs", 12);
                        grid.AddAttribute(26, "ChildContent", (RenderFragment)(titleItem =>
                        {
                            titleItem.OpenComponent<MudText>(27);
                            titleItem.AddAttribute(28, "Typo", Typo.h5);
                            titleItem.AddAttribute(29, "Align", Align.Center);
                            // Title is shown as given, with no fallback; the empty default renders
                            // a tile with no caption.
                            titleItem.AddAttribute(30, "ChildContent", (RenderFragment)(text => text.AddContent(31, Title)));
                            titleItem.CloseComponent();
                        }));
                        grid.CloseComponent();
                    }));
                    button.CloseComponent();
                }));
                tile.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(32, "\n\n");
            // Each tile emits its own copy of this style block. It only sets the pointer cursor on
            // hover for the catalog-category-item class applied above.
            builder.AddMarkupContent(33, "<style>\n    .catalog-category-item:hover{\n        cursor: pointer;\n    }\n</style>");
        }
    }
}
