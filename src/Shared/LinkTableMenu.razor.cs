/*
 * Renders a hover menu: a large titled button inside a div whose mouse events set or clear a
 * private flag, and, while the flag is set, a dense striped table with one link button per name.
 * Each button's address comes from passing the trimmed name through the supplied conversion
 * delegate. Names are sorted in place once the parameters are set if Sort is true. Each row element
 * holds Columns names.
 */
using Microsoft.AspNetCore.Components;

namespace CaltaBex.Shared
{
    public class LinkTableMenu : ComponentBase
    {

        [Parameter]
        public string? Title { get; set; }

        /// <summary>
        /// Holds the very list object the caller passes in, so sorting it in place also reorders
        /// the caller's list.
        /// </summary>
        [Parameter]
        public List<string> LinkNames { get; set; }

        /// <summary>
        /// Sorts once all parameters are set, so Sort applies whichever order the caller assigns them in.
        /// A later Sort of false does not restore the order of an already sorted list.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (Sort)
            {
                LinkNames.Sort();
            }
        }

        [Parameter]
        public ConvertLinkFunc? ConvertLink { get; set; }

        [Parameter]
        public int Columns { get; set; } = 4;

        [Parameter]
        public bool Sort { get; set; } = true;


        /// <summary>
        /// Set while the pointer is over the div and cleared when it leaves; the table is only
        /// added to the render tree while this is true.
        /// </summary>
        bool _active;


        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            // Callbacks created with this component as receiver cause a re-render after the
            // handler runs, which is what makes the table appear and disappear.
            __builder.AddAttribute(1, "onmouseleave", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () =>
            {
                _active = false;
            }));
            __builder.AddAttribute(2, "onmouseover", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () =>
            {
                _active = true;
            }));

            __builder.OpenComponent<MudBlazor.MudButton>(3);
            __builder.AddAttribute(4, "Size", MudBlazor.Size.Large);
            __builder.AddAttribute(5, "EndIcon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M7.41 8.59L12 13.17l4.59-4.58L18 10l-6 6-6-6 1.41-1.41z\"/>");
            __builder.AddAttribute(6, "IconColor", MudBlazor.Color.Secondary);
            __builder.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.AddContent(8, Title);
            }
            ));
            __builder.CloseComponent();

            if (_active)
            {

                __builder.OpenComponent<MudBlazor.MudSimpleTable>(9);
                __builder.AddAttribute(10, "Style", "overflow-y: scroll; max-height: 60%; position: fixed; z-index: 10; width: inherit; margin-bottom: 0; padding-bottom: 0;");
                __builder.AddAttribute(11, "Dense", true);
                __builder.AddAttribute(12, "Bordered", false);
                __builder.AddAttribute(13, "Outlined", false);
                __builder.AddAttribute(14, "Striped", true);
                __builder.AddAttribute(15, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
                {
                    __builder2.OpenElement(16, "tbody");
                    // For example, with names a, b, c, d, e and Columns 4, the first row holds a to d
                    // and the second row holds e.
                    foreach (string?[] rowNames in LinkNames.Chunk(Columns))
                    {
                        __builder2.OpenComponent<MudBlazor.MudTr>(17);
                        __builder2.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__rowBuilder) =>
                        {
                            foreach (string? linkName in rowNames)
                            {
                                __rowBuilder.OpenComponent<MudBlazor.MudTd>(18);
                                __rowBuilder.AddAttribute(19, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
                                {
                                    __builder3.OpenComponent<MudBlazor.MudButton>(20);
                                    __builder3.AddAttribute(21, "FullWidth", true);
                                    __builder3.AddAttribute(22, "ButtonType", MudBlazor.ButtonType.Button);
                                    __builder3.AddAttribute(23, "Size", MudBlazor.Size.Small);
                                    __builder3.AddAttribute(24, "Class", "table-link");
                                    __builder3.AddAttribute(25, "Variant", MudBlazor.Variant.Text);
                                    // The address uses the fully trimmed name, while the label below only
                                    // trims leading whitespace. ConvertLink is called without a null
                                    // check, so it must be set whenever the table renders.
                                    __builder3.AddAttribute(26, "Href", ConvertLink!(linkName.Trim()));
                                    __builder3.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                                    {
                                        __builder4.AddContent(28, linkName.TrimStart());
                                    }
                                    ));
                                    __builder3.CloseComponent();
                                }
                                ));
                                __rowBuilder.CloseComponent();

                            }
                        }
                        ));
                        __builder2.CloseComponent();
                    }
                    __builder2.CloseElement();
                }
                ));
                __builder.CloseComponent();

            }
            __builder.CloseElement();
            __builder.AddMarkupContent(29, "\n");
            // Emitted on every render after the div. Its table-link rule styles the link buttons,
            // which carry that class.
            __builder.AddMarkupContent(30, "<style>\n    *{\n        animation: 0.2s;\n    }\n    .table-link *{\n    color: var(--mud-palette-primary);\n    font-size: 0.8rem;\n    padding-left: 0;\n    padding-right: 0;\n    margin-right: 0;\n    margin-left: 0;\n    }\n</style>");
        }

        /// <summary>
        /// Maps one link name to the string used as that link button's Href.
        /// </summary>
        public delegate string ConvertLinkFunc(string linkName);
    }


}
