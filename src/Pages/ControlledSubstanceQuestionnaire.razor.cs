/*
 * Renders the controlled-substance application page, which is marked Authorize, as two large
 * centered links that each open an external questionnaire form in a new tab.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Net.Http.Json;

namespace CaltaBex.Pages
{
    /// <summary>
    /// Authorize takes effect only where routing goes through an authorization-aware view such as
    /// AuthorizeRouteView, which then withholds the page from unauthorized users.
    /// </summary>
    [Authorize]
    [Route("/ControlledSubstanceQuestionnaire")]
    public class ControlledSubstanceQuestionnaire : ComponentBase
    {
        private const string ScheduleThreeToFiveFormUrl = "https://form.jotform.com/YOUR_CIII_V_FORM_ID";
        private const string ScheduleTwoAddendumFormUrl = "https://form.jotform.com/YOUR_CII_ADDENDUM_FORM_ID";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Controlled Substance Application")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\n\n");
            // The URL constants are concatenated directly into raw markup with no encoding, so
            // they must not contain a double quote or anything else that would end the href
            // attribute.
            builder.AddMarkupContent(4,
                "<div style=\"height: 150px; text-align: center; padding-top: 100px;\">" +
                "<a href=\"" + ScheduleThreeToFiveFormUrl + "\" target=\"_blank\" style=\"color: blue; font-size: xx-large; text-underline: blue;\">Controlled Substance Questionnaire CIII-V</a>" +
                "</div>\n\n");
            // Same layout as the first link, plus 300px of bottom padding that leaves space below
            // the last link.
            builder.AddMarkupContent(5,
                "<div style=\"height: 150px; text-align: center; padding-top: 100px; padding-bottom: 300px;\">" +
                "<a href=\"" + ScheduleTwoAddendumFormUrl + "\" target=\"_blank\" style=\"color: blue; font-size: xx-large; text-underline: blue;\">Controlled Substance Questionnaire CII Addendum</a>" +
                "</div>");
        }
    }
}
