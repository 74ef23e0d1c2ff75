/*
 * Renders a multi-step signup wizard entirely through hand-written RenderTreeBuilder calls rather
 * than Razor markup. BuildRenderTree sets the page title and head tags, then nests RenderPage and
 * RenderWizard, which draws a progress bar from _stage and _maxStages, the body for the current
 * stage, and the navigation buttons. RenderStage picks one of six bodies by _stage: the two signup
 * options, contact fields, license fields, business-type checkboxes, a confirmation summary, and
 * the terms, the last two ending in a signature form. Inputs write straight into _model, or into
 * authorizedSigner, through ValueChanged callbacks, and each MudForm reports validity and errors
 * back into _success and _errors. Small helpers each wrap one MudBlazor component in its own
 * region, so every caller can number its children from 0.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;

namespace CaltaBex.Pages;
public partial class SignupForm : ComponentBase
{
    /// <summary>
    /// SVG markup strings handed as the icon content of the option buttons and the navigation
    /// buttons; they are passed through untouched.
    /// </summary>
    private const string EmailIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.1 0-1.99.9-1.99 2L2 18c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2zm0 4l-8 5-8-5V6l8 5 8-5v2z\"/>";
    private const string OnlineFormIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M5,5h2v3h10V5h2v6h2V5c0-1.1-0.9-2-2-2h-4.18C14.4,1.84,13.3,1,12,1S9.6,1.84,9.18,3H5C3.9,3,3,3.9,3,5v14 c0,1.1,0.9,2,2,2h5v-2H5V5z M12,3c0.55,0,1,0.45,1,1s-0.45,1-1,1s-1-0.45-1-1S11.45,3,12,3z\"/><polygon points=\"18.01,13 16.59,14.41 18.17,15.99 12,15.99 12,17.99 18.17,17.99 16.59,19.58 18.01,20.99 22,16.99\"/></g></g>";
    private const string PreviousIcon = "<path d=\"M14 7l-5 5 5 5V7z\"/><path d=\"M24 0v24H0V0h24z\" fill=\"none\"/>";
    private const string NextIcon = "<path d=\"M10 17l5-5-5-5v10z\"/><path d=\"M0 24V0h24v24H0z\" fill=\"none\"/>";
    private const string SubmitIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M21,10V4c0-1.1-0.9-2-2-2H3C1.9,2,1.01,2.9,1.01,4L1,16c0,1.1,0.9,2,2,2h11v-5c0-1.66,1.34-3,3-3H21z M11,11L3,6V4l8,5 l8-5v2L11,11z\"/><path d=\"M21,14v4c0,1.1-0.9,2-2,2s-2-0.9-2-2v-4.5c0-0.28,0.22-0.5,0.5-0.5s0.5,0.22,0.5,0.5V18h2v-4.5c0-1.38-1.12-2.5-2.5-2.5 S15,12.12,15,13.5V18c0,2.21,1.79,4,4,4s4-1.79,4-4v-4H21z\"/></g></g>";

    /// <summary>
    /// Inline CSS for the two large option icon buttons on stage 1: centred, flex display, auto
    /// margin, 95% width, matching the width the hover CSS starts from.
    /// </summary>
    private const string OptionButtonStyle = "text-align: center; display: flex; margin: auto; width: 95%;";
    private const string SectionHeaderStyle = "text-align: center; margin-top: 25px;";
    private const string CardStyle = "margin-top: 15px;";

    /// <summary>
    /// Raw meta tags placed in the document head through HeadContent, giving keywords and the title
    /// used by social link previews.
    /// </summary>
    private const string HeadMarkup = "<meta Name=\"keywords\" Content=\"Signup, RenlaLix, Become Customer\">\n    <meta Property=\"og:title\" Content=\"Signup\">\n    <meta Name=\"twitter:title\" Content=\"Signup\">";

    /// <summary>
    /// Emitted once after the page paper. It targets every descendant of an element with class
    /// intro-hover-expand, which AddOptionButton sets. Those descendants grow from 250px high and
    /// 95% wide to 300px and 100% on hover, animated over 0.2s with ease-out.
    /// </summary>
    private const string HoverStyles = "<style>\n    .intro-hover-expand *{\n        height:250px;\n        width: 95%;\n        transition: width 0.2s, height 0.2s;\n        transition-timing-function: ease-out;\n    }\n    .intro-hover-expand:hover *{\n        height:300px;\n        width:100%;\n    }\n</style>";

    /// <summary>
    /// Shown as plain text at the bottom of the confirmation stage, just above the signature form.
    /// </summary>
    private const string CreditAuthorization = "THE ABOVE INFORMATION IS FOR THE PURPOSE OF OBTAINING COMMERCIAL CREDIT AND IS WARRANTED TO BE TRUE AND CORRECT. IF RENLALIX OR ITS AGENTS CONSIDER A CREDIT REPORT RELEVANT AND NECESSARY TO ASSISTING THIS REQUEST FOR CREDIT, THE UNDERSIGNED AUTHORIZES RENLALIX OR ITS AGENTS TO OBTAIN FROM A CREDIT REPORTING AGENCY A CREDIT REPORT CONTAINING PERSONAL CREDIT INFORMATION ABOUT THE APPLICANT. THE UNDERSIGNED AUTHORIZES RENLALIX OR ITS AGENTS TO INVESTIGATE THE REFERENCES LISTED PERTAINING TO THE APPLICANT’S CREDIT AND FINANCIAL RESPONSIBILITY, AND PERSONALLY GUARANTEES PAYMENT. A COPY OF THIS APPLICATION SHALL BE DEEMED AS AN ORIGINAL.";

    /// <summary>
    /// Inserted as raw markup into two rows of the terms stage.
    /// </summary>
    private const string FinanceChargeTerms = "Accounts 30 days or more past due may incur a finance charge of 1.5% per month (18% per annum)\t";

    /// <summary>
    /// Sequence numbers 0 to 11 are fixed literals, as the render-tree diff requires. The same call
    /// site must always use the same number so that successive renders can be matched frame by
    /// frame.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // PageTitle and HeadContent are the standard Blazor components that place their child
        // content in the document's title and head.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", PlainText("RenlaLix Signup"));
        builder.CloseComponent();
        builder.OpenComponent<HeadContent>(2);
        builder.AddAttribute(3, "ChildContent", RawMarkup(HeadMarkup));
        builder.CloseComponent();
        // A borderless, flat paper filling the available space that holds the whole wizard, with
        // bottom margin for the page footer area.
        builder.OpenComponent<MudPaper>(4);
        builder.AddAttribute(5, "Height", "100%");
        builder.AddAttribute(6, "Width", "100%");
        builder.AddAttribute(7, "Outlined", false);
        builder.AddAttribute(8, "Elevation", 0);
        builder.AddAttribute(9, "Style", "margin-bottom:50px;");
        // The method group is cast to RenderFragment so the paper renders RenderPage as its child
        // content.
        builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderPage);
        builder.CloseComponent();
        // Added after the paper closes, so the style block sits beside the content rather than
        // inside it. The CSS still applies page-wide.
        builder.AddMarkupContent(11, HoverStyles);
    }

    /// <summary>
    /// Wraps the wizard in the widest MudContainer size. Its only job is the layout width and a
    /// 15px bottom margin.
    /// </summary>
    private void RenderPage(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudContainer>(0);
        builder.AddAttribute(1, "MaxWidth", MaxWidth.ExtraExtraLarge);
        builder.AddAttribute(2, "Style", "margin-bottom: 15px;");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderWizard);
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out the wizard as three stacked blocks: progress bar, current stage body, and a flex
    /// row with the buttons pushed to opposite ends by space-between.
    /// </summary>
    private void RenderWizard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudProgressLinear>(0);
        builder.AddAttribute(1, "Size", Size.Large);
        // The bar fills Value/Max of its length from a minimum of 0. For example, if _maxStages is
        // 6, stage 3 fills half the bar.
        builder.AddAttribute(2, "Value", (double)_stage);
        builder.AddAttribute(3, "Max", (double)_maxStages);
        builder.AddAttribute(4, "Min", 0d);
        builder.AddAttribute(5, "Color", Color.Secondary);
        builder.AddAttribute(6, "Rounded", true);
        // The bar's child content is the numeric "stage/max" label drawn on top of it.
        builder.AddAttribute(7, "ChildContent", (RenderFragment)RenderProgressLabel);
        builder.CloseComponent();

        builder.OpenComponent<MudContainer>(8);
        builder.AddAttribute(9, "MaxWidth", MaxWidth.ExtraLarge);
        builder.AddAttribute(10, "ChildContent", (RenderFragment)RenderStage);
        builder.CloseComponent();

        builder.OpenComponent<MudContainer>(11);
        builder.AddAttribute(12, "Style", "margin-top: 50px; display: flex; justify-content: space-between");
        builder.AddAttribute(13, "ChildContent", (RenderFragment)RenderNavigation);
        builder.CloseComponent();
    }

    /// <summary>
    /// Prints the counter in bold dark text, e.g. "3/6" when _stage is 3 and _maxStages is 6. Both
    /// numbers go through AddContent, so they are rendered as encoded text.
    /// </summary>
    private void RenderProgressLabel(RenderTreeBuilder builder)
    {
        AddText(builder, 0, Typo.body1, null, text =>
        {
            text.OpenElement(0, "b");
            text.AddContent(1, _stage);
            text.AddContent(2, "/");
            text.AddContent(3, _maxStages);
            text.CloseElement();
        }, Color.Dark);
    }

    /// <summary>
    /// Dispatches on _stage to exactly one stage renderer. A value outside 1 to 6 matches no case
    /// and leaves an empty region, so nothing is shown between the progress bar and the buttons.
    /// </summary>
    private void RenderStage(RenderTreeBuilder builder)
    {
        // Using the stage number as the region's sequence number makes each stage's subtree a
        // different frame to the diff. Changing stage replaces the old components instead of
        // reusing them with the next stage's parameters.
        builder.OpenRegion((int)_stage);
        switch (_stage)
        {
            case 1:
                RenderOptions(builder);
                break;
            case 2:
                RenderContactInformation(builder);
                break;
            case 3:
                RenderLicenseInformation(builder);
                break;
            case 4:
                RenderBusinessInformation(builder);
                break;
            case 5:
                RenderConfirmation(builder);
                break;
            case 6:
                RenderTerms(builder);
                break;
        }
        builder.CloseRegion();
    }

    /// <summary>
    /// Stage 1 shows a full-width heading and two half-width (xs 6) option panels side by side.
    /// These are the only ways forward from this stage, since RenderNavigation draws no Next button
    /// when _stage is 1.
    /// </summary>
    private void RenderOptions(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddGrid(builder, 1, Justify.Center, grid =>
        {
            AddItem(grid, 0, 12, item => AddText(item, 0, Typo.h3, null, PlainText("Become a RenlaLix Member")),
                "margin-top: 25px; display: flex; justify-content: center;");
            // The first option is a link: it passes an href to a document and no click handler.
            AddItem(grid, 1, 6, item => AddOption(item, 0, "Option 1", "Download Signup Form", Color.Secondary, EmailIcon,
                "documents/NewAccountApp.docx", null,
                "Download our signup form and fill it out. Once completed fax to 1.555.010.0100"));
            // The second option has no href and invokes SubmitForm when clicked, the same handler
            // the Next and Submit buttons use.
            AddItem(grid, 2, 6, item => AddOption(item, 0, "Option 2", "Signup online", Color.Primary, OnlineFormIcon,
                null, SubmitForm,
                "Continue to fillout your information with our online form"));
        });
        builder.CloseElement();
    }

    /// <summary>
    /// Stage 2 collects contact details in one validating form made of three cards: general contact
    /// fields stacked vertically, then billing and shipping address rows.
    /// </summary>
    private void RenderContactInformation(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddGrid(builder, 1, Justify.Center, grid =>
        {
            AddSectionHeader(grid, 0, "BUSINESS CONTACT INFORMATION (REQUIRED FOR ALL NEW CUSTOMERS)");
            // The form passes submitOnValid true, so AddForm attaches OnValidSubmit to it.
            AddItem(grid, 1, 12, item => AddForm(item, 0, true, form =>
            {
                AddCard(form, 0, CardStyle, card =>
                {
                    // Each field receives its model property three ways: as an expression for
                    // validation, as the current value, and as a setter lambda. The expression and
                    // the setter must name the same property, or validation and storage drift
                    // apart.
                    AddTextField(card, 0, () => _model.BusinessName, "Company Name", 50, _model.BusinessName, value => _model.BusinessName = value);
                    AddTextField(card, 1, () => _model.Phone, "Phone", 15, _model.Phone, value => _model.Phone = value);
                    AddTextField(card, 2, () => _model.Fax, "Fax", 15, _model.Fax, value => _model.Fax = value);
                    AddTextField(card, 3, () => _model.Email, "Email *", 80, _model.Email, value => _model.Email = value);
                });
                // Address rows use column widths 5 + 2 + 2 + 3 = 12, so street, city, state and
                // zip fill exactly one line of the 12-column grid.
                AddCard(form, 1, CardStyle, card => AddGrid(card, 0, null, fields =>
                {
                    AddItem(fields, 0, 5, field => AddTextField(field, 0, () => _model.BillToAddress, "Billing Address", 50, _model.BillToAddress, value => _model.BillToAddress = value));
                    AddItem(fields, 1, 2, field => AddTextField(field, 0, () => _model.BillToCity, "City", 25, _model.BillToCity, value => _model.BillToCity = value));
                    AddItem(fields, 2, 2, field => AddTextField(field, 0, () => _model.BillToState, "State", 15, _model.BillToState, value => _model.BillToState = value));
                    AddItem(fields, 3, 3, field => AddTextField(field, 0, () => _model.BillToZip, "Zip", 5, _model.BillToZip, value => _model.BillToZip = value));
                }));
                AddCard(form, 2, CardStyle, card => AddGrid(card, 0, null, fields =>
                {
                    AddItem(fields, 0, 5, field => AddTextField(field, 0, () => _model.ShipToAddress, "Shipping Address", 50, _model.ShipToAddress, value => _model.ShipToAddress = value));
                    AddItem(fields, 1, 2, field => AddTextField(field, 0, () => _model.ShipToCity, "City", 25, _model.ShipToCity, value => _model.ShipToCity = value));
                    AddItem(fields, 2, 2, field => AddTextField(field, 0, () => _model.ShipToState, "State", 15, _model.ShipToState, value => _model.ShipToState = value));
                    AddItem(fields, 3, 3, field => AddTextField(field, 0, () => _model.ShipToZip, "Zip", 5, _model.ShipToZip, value => _model.ShipToZip = value));
                }));
            }));
        });
        builder.CloseElement();
    }

    /// <summary>
    /// Stage 3 gathers license numbers, owner, buyer, accounts payable contact and GLN fields in a
    /// validating form of five cards. Each row's item widths sum to 12, for example 4 + 4 + 4 and 8
    /// + 4.
    /// </summary>
    private void RenderLicenseInformation(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddGrid(builder, 1, Justify.Center, grid =>
        {
            AddSectionHeader(grid, 0, "BUSINESS CONTACT INFORMATION (REQUIRED FOR ALL NEW CUSTOMERS)");
            AddItem(grid, 1, 12, item => AddForm(item, 0, true, form =>
            {
                AddCard(form, 0, CardStyle, card => AddGrid(card, 0, null, fields =>
                {
                    AddItem(fields, 0, 4, field => AddTextField(field, 0, () => _model.DEANo, "DEA #", 30, _model.DEANo, value => _model.DEANo = value));
                    AddItem(fields, 1, 4, field => AddTextField(field, 0, () => _model.HINNo, "NPI", 15, _model.HINNo, value => _model.HINNo = value));
                    AddItem(fields, 2, 4, field => AddTextField(field, 0, () => _model.StateLicenseNo, "State License", 30, _model.StateLicenseNo, value => _model.StateLicenseNo = value));
                }));
                // This card stacks its two fields without a grid, so each takes the full card
                // width.
                AddCard(form, 1, CardStyle, card =>
                {
                    AddTextField(card, 0, () => _model.OffOwnName, "Owner/Officer Name", 35, _model.OffOwnName, value => _model.OffOwnName = value);
                    AddTextField(card, 1, () => _model.OffOwnPosition, "Owner/Officer Position", 20, _model.OffOwnPosition, value => _model.OffOwnPosition = value);
                });
                AddCard(form, 2, CardStyle, card => AddGrid(card, 0, null, fields =>
                {
                    AddItem(fields, 0, 8, field => AddTextField(field, 0, () => _model.AuthBuyerName, "Authorized Buyer", 35, _model.AuthBuyerName, value => _model.AuthBuyerName = value));
                    AddItem(fields, 1, 4, field => AddTextField(field, 0, () => _model.AuthBuyerPhone, "Authorized Buyer Phone", 15, _model.AuthBuyerPhone, value => _model.AuthBuyerPhone = value));
                }));
                AddCard(form, 3, CardStyle, card => AddGrid(card, 0, null, fields =>
                {
                    AddItem(fields, 0, 8, field => AddTextField(field, 0, () => _model.APContactName, "Accounts Payable Contact", 35, _model.APContactName, value => _model.APContactName = value));
                    AddItem(fields, 1, 4, field => AddTextField(field, 0, () => _model.APContactPhone, "Accounts Payable Phone", 15, _model.APContactPhone, value => _model.APContactPhone = value));
                }));
                AddCard(form, 4, CardStyle, card => AddGrid(card, 0, null, fields =>
                {
                    AddItem(fields, 0, 6, field => AddTextField(field, 0, () => _model.ShipToGLN, "Ship To GLN", 50, _model.ShipToGLN, value => _model.ShipToGLN = value));
                    AddItem(fields, 1, 6, field => AddTextField(field, 0, () => _model.SoldToGLN, "Sold To GLN", 50, _model.SoldToGLN, value => _model.SoldToGLN = value));
                }));
            }));
        });
        builder.CloseElement();
    }

    /// <summary>
    /// Stage 4 holds only checkboxes. Its form passes submitOnValid false, and its two cards lay
    /// out business types and statement preferences three per row (xs 4).
    /// </summary>
    private void RenderBusinessInformation(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddGrid(builder, 1, Justify.Center, grid =>
        {
            AddSectionHeader(grid, 0, "BUSINESS INFORMATION (REQUIRED FOR ALL NEW CUSTOMERS)");
            AddItem(grid, 1, 12, item => AddForm(item, 0, false, form =>
            {
                // Eight checkboxes plus one empty placeholder make nine xs-4 items: three full
                // rows of three.
                AddCard(form, 0, CardStyle, card => AddGrid(card, 0, Justify.Center, boxes =>
                {
                    AddItem(boxes, 0, 4, box => AddCheckBox(box, 0, () => _model.BTRetail, "Retail", _model.BTRetail, value => _model.BTRetail = value));
                    AddItem(boxes, 1, 4, box => AddCheckBox(box, 0, () => _model.BTWhlsr, "Wholesaler", _model.BTWhlsr, value => _model.BTWhlsr = value));
                    AddItem(boxes, 2, 4, box => AddCheckBox(box, 0, () => _model.BTVet, "Veterinarian", _model.BTVet, value => _model.BTVet = value));
                    AddItem(boxes, 3, 4, box => AddCheckBox(box, 0, () => _model.BTInstitutional, "Institutional/Hospice", _model.BTInstitutional, value => _model.BTInstitutional = value));
                    AddItem(boxes, 4, 4, box => AddCheckBox(box, 0, () => _model.BTHospital, "Hospital/Clinic", _model.BTHospital, value => _model.BTHospital = value));
                    AddItem(boxes, 5, 4, box => AddCheckBox(box, 0, () => _model.BTLTC, "LTC", _model.BTLTC, value => _model.BTLTC = value));
                    AddItem(boxes, 6, 4, box => AddCheckBox(box, 0, () => _model.BTMail, "MailOrder/PBM", _model.BTMail, value => _model.BTMail = value));
                    AddItem(boxes, 7, 4, box => AddCheckBox(box, 0, () => _model.Specialty, "Speciality", _model.Specialty, value => _model.Specialty = value));
                    // An empty div fills the ninth cell, keeping the final row at three items.
                    AddItem(boxes, 8, 4, box => box.AddMarkupContent(0, "<div></div>"));
                }));
                // The three statement options fill a single row of three.
                AddCard(form, 1, CardStyle, card => AddGrid(card, 0, Justify.Center, boxes =>
                {
                    AddItem(boxes, 0, 4, box => AddCheckBox(box, 0, () => _model.MonthlyStmt, "Monthly Statements", _model.MonthlyStmt, value => _model.MonthlyStmt = value));
                    AddItem(boxes, 1, 4, box => AddCheckBox(box, 0, () => _model.StmtEmail, "Statement Delivery: Email", _model.StmtEmail, value => _model.StmtEmail = value));
                    AddItem(boxes, 2, 4, box => AddCheckBox(box, 0, () => _model.StmtUSPS, "Statement Delivery: USPS", _model.StmtUSPS, value => _model.StmtUSPS = value));
                }));
            }));
        });
        builder.CloseElement();
    }

    /// <summary>
    /// Stage 5 repeats every model value as read-only label/value rows, then shows the credit
    /// authorization text and a signature form, separated by horizontal rules.
    /// </summary>
    private void RenderConfirmation(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Region sequences 0 to 5 within this div keep the header grid, rules, rows grid and
        // signature distinct for the diff.
        AddGrid(builder, 1, Justify.Center, grid => AddSectionHeader(grid, 0, "Confirm Your Information"));
        builder.AddMarkupContent(2, "<hr>");
        AddGrid(builder, 3, Justify.FlexStart, rows =>
        {
            // Each AddRow places the label in 3 columns and the value in 9 columns, so each pair
            // fills one grid line.
            AddRow(rows, 0, "Company Name:", _model.BusinessName);
            AddRow(rows, 1, "Phone:", _model.Phone);
            AddRow(rows, 2, "Fax:", _model.Fax);
            AddRow(rows, 3, "Email:", _model.Email);
            // Parts are joined with ", " by plain string concatenation. A null part contributes
            // nothing, so empty fields show up as bare separators such as "A, , , ".
            AddRow(rows, 4, "Billing Address:", _model.BillToAddress + ", " + _model.BillToCity + ", " + _model.BillToState + ", " + _model.BillToZip);
            AddRow(rows, 5, "Shipping Address:", _model.ShipToAddress + ", " + _model.ShipToCity + ", " + _model.ShipToState + ", " + _model.ShipToZip);
            AddRow(rows, 6, "Owner/Officer:", _model.OffOwnName);
            AddRow(rows, 7, "Owner/Officer Position:", _model.OffOwnPosition);
            AddRow(rows, 8, "DEA #:", _model.DEANo);
            AddRow(rows, 9, "NPI:", _model.HINNo);
            AddRow(rows, 10, "State License:", _model.StateLicenseNo);
            AddRow(rows, 11, "Authorized Buyer:", _model.AuthBuyerName + ", " + _model.AuthBuyerPhone);
            AddRow(rows, 12, "Accounts Payable Contact:", _model.APContactName + ", " + _model.APContactPhone);
            AddRow(rows, 13, "Sold To GLN:", _model.SoldToGLN);
            AddRow(rows, 14, "Ship To GLN:", _model.ShipToGLN);
            AddRow(rows, 15, "Retail:", YesNo(_model.BTRetail));
            AddRow(rows, 16, "Wholesaler:", YesNo(_model.BTWhlsr));
            AddRow(rows, 17, "Veterinarian:", YesNo(_model.BTVet));
            AddRow(rows, 18, "Institutional/Hospice:", YesNo(_model.BTInstitutional));
            AddRow(rows, 19, "Hospital/Clinic:", YesNo(_model.BTHospital));
            AddRow(rows, 20, "LTC:", YesNo(_model.BTLTC));
            AddRow(rows, 21, "Mail Order/PBM:", YesNo(_model.BTMail));
            AddRow(rows, 22, "Speciality:", YesNo(_model.Specialty));
            AddRow(rows, 23, "Uses Monthly Statements:", YesNo(_model.MonthlyStmt));
            AddRow(rows, 24, "Email Statement Delivery:", YesNo(_model.StmtEmail));
            AddRow(rows, 25, "USPS Statement Delivery:", YesNo(_model.StmtUSPS));
            // A null content gives an empty full-width item, used as a spacer line before the
            // authorization text.
            AddItem(rows, 26, 12, null);
            // PlainText encodes the authorization text, so it is shown exactly as written.
            AddItem(rows, 27, 12, item => AddText(item, 0, Typo.body1, null, PlainText(CreditAuthorization)));
        });
        builder.AddMarkupContent(4, "<hr>\n<br>");
        // The same signature helper is used on stages 5 and 6. Both therefore show and edit the
        // same authorizedSigner and _model.DateSubmitted values.
        AddSignature(builder, 5);
        builder.CloseElement();
    }

    /// <summary>
    /// Stage 6 lays out the terms as label/value rows in the same shape as the confirmation stage,
    /// followed by the signature form.
    /// </summary>
    private void RenderTerms(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        AddGrid(builder, 1, Justify.Center, grid => AddSectionHeader(grid, 0, "TERMS AND CONDITIONS"));
        builder.AddMarkupContent(2, "<hr>");
        AddGrid(builder, 3, Justify.FlexStart, rows =>
        {
            AddRow(rows, 0, "New Customers", "An application signed by the owner or authorized individual must be returned to and approved by RenlaLix");
            AddRow(rows, 1, "Standard payment terms:", "Net 30 Days");
            AddRow(rows, 2, "Payment methods accepted:", "Check, Checkfaxx, ACH, or credit card");
            AddRow(rows, 3, "Credit limits:", "Customers are normally granted a credit line sufficient to accommodate their ordering requirements.  Requests for credit limit increases may require additional financial information and/or altered payment terms");
            AddRow(rows, 4, "Returned checks and ACH:", "A fee of $30.00 will be assessed per invoice.  Also, accounts with returned checks will be placed on hold until payment by credit card or 5 business days after check/ACH is re-presented for payment.");
            AddRow(rows, 5, "Shipping:", "Shipping charges are to be paid by customer if minimum order threshold is not met.");
            AddRow(rows, 6, "Standard shipping:", "$150 minimum for all ground shipments; $150 minimum for qualifying overnight shipments");
            AddRow(rows, 7, "Return policy:", "All products are sold on a non-returnable basis.  Exceptions may apply.  Shipping errors or damaged goods must be submitted and acknowledged by RenlaLix within 2 business days of receipt of shipment.  Returns require a Returned Merchandise Authorization (RMA).  Products returned without a RMA will be destroyed and no credit will be issued");
            AddRow(rows, 8, "Restocking charge:", "Refused orders or product returns may incur a 15% restocking charge ($30 minimum). Note: Returns require a RMA in all cases");
            // This overload takes a RenderFragment, so RawMarkup inserts the text as HTML rather
            // than encoding it.
            AddRow(rows, 9, "Finance charge:", RawMarkup(FinanceChargeTerms));
            AddRow(rows, 10, "Past due accounts:", RawMarkup(FinanceChargeTerms));
            AddRow(rows, 11, "Governing law:", "This agreement shall be governed by the laws of the State of Ohio.");
            AddRow(rows, 12, "Forum selection clause:", RawMarkup("Any dispute arising from this contractual relationship shall be decided solely and exclusively by State courts located in Cincinnati, Hamilton County, Ohio.  Any party who unsuccessfully challenges the enforceability of this forum selection clause shall reimburse prevailing party for its attorneys’ fees and the party prevailing in any such dispute shall be awarded its attorneys’ fees."));
            AddRow(rows, 13, "Additional terms:", "Terms of this credit agreement shall apply to all current and future charges.  Credit privileges granted by RenlaLix may be withdrawn at any time for any reason.");
            // Raw markup keeps the br tags as line breaks inside the value cell.
            AddRow(rows, 14, "Remittance address:", RawMarkup("RenlaLix Acquisition LLC (DBA RenlaLix)\n                        <br>PO Box 100\n                        <br>Exampleville, OH  00000\n                    "));
        });
        builder.AddMarkupContent(4, "<hr>\n<br>");
        AddSignature(builder, 5);
        builder.CloseElement();
    }

    /// <summary>
    /// Chooses buttons by stage. On stage 1 neither branch draws anything, so no buttons appear.
    /// Middle stages get Previous and Next. The last stage gets Previous and Submit.
    /// </summary>
    private void RenderNavigation(RenderTreeBuilder builder)
    {
        if (_stage != 1)
        {
            builder.OpenComponent<MudButton>(0);
            // Previous changes _stage directly. Because the callback is created with this
            // component as receiver, the component re-renders afterwards and RenderStage shows the
            // earlier stage.
            builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _stage--));
            builder.AddAttribute(2, "StartIcon", PreviousIcon);
            builder.AddAttribute(3, "IconColor", Color.Secondary);
            builder.AddAttribute(4, "Color", Color.Primary);
            builder.AddAttribute(5, "Variant", Variant.Outlined);
            builder.AddAttribute(6, "ChildContent", PlainText("Previous Page"));
            builder.CloseComponent();
        }

        // Next appears only strictly between the first and last stage. Going forward is not done
        // here; both Next and Submit invoke SubmitForm instead of touching _stage.
        if (_stage != _maxStages && _stage != 1)
        {
            builder.OpenComponent<MudButton>(7);
            builder.AddAttribute(8, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitForm));
            builder.AddAttribute(9, "EndIcon", NextIcon);
            builder.AddAttribute(10, "IconColor", Color.Secondary);
            builder.AddAttribute(11, "Color", Color.Primary);
            builder.AddAttribute(12, "Variant", Variant.Outlined);
            builder.AddAttribute(13, "ChildContent", RawMarkup("<div>Next Page</div>"));
            builder.CloseComponent();
        }
        else if (_stage == _maxStages)
        {
            // Submit uses its own sequence range (14 to 21) apart from Next (7 to 13). On the last
            // stage the diff therefore builds a fresh button rather than mutating the Next button.
            builder.OpenComponent<MudButton>(14);
            builder.AddAttribute(15, "Style", "display: flex; justify-content: flex-end;");
            builder.AddAttribute(16, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitForm));
            builder.AddAttribute(17, "EndIcon", SubmitIcon);
            builder.AddAttribute(18, "IconColor", Color.Secondary);
            builder.AddAttribute(19, "Color", Color.Primary);
            builder.AddAttribute(20, "Variant", Variant.Outlined);
            builder.AddAttribute(21, "ChildContent", RawMarkup("<div>Submit</div>"));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Builds one option panel as a centred grid: an h4 title with a rule, an h5 subtitle, the
    /// large icon button, and a description limited to 8 columns so it is centred narrower than the
    /// heading.
    /// </summary>
    private void AddOption(RenderTreeBuilder builder, int sequence, string title, string subtitle, Color color, string icon, string href, Func<Task> onClick, string description)
    {
        AddGrid(builder, sequence, Justify.Center, grid =>
        {
            AddItem(grid, 0, 12, item =>
            {
                AddText(item, 0, Typo.h4, "text-align: center;", PlainText(title));
                item.AddMarkupContent(1, "<hr>");
            });
            AddItem(grid, 1, 12, item => AddText(item, 0, Typo.h5, "text-align: center;", PlainText(subtitle)));
            // The button receives both href and onClick. Either may be null, and AddOptionButton
            // attaches only the ones that are present.
            AddItem(grid, 2, 12, item => AddOptionButton(item, 0, color, icon, href, onClick));
            AddItem(grid, 3, 8, item => AddText(item, 0, Typo.body1, "text-align: left;", PlainText(description)));
            grid.AddMarkupContent(4, "<hr>");
        });
    }

    /// <summary>
    /// Renders a large outlined icon button inside its own region. The region lets its fixed child
    /// sequence numbers 0 to 8 stay stable whichever attributes are skipped.
    /// </summary>
    private void AddOptionButton(RenderTreeBuilder builder, int sequence, Color color, string icon, string href, Func<Task> onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudIconButton>(0);
        builder.AddAttribute(1, "Color", color);
        builder.AddAttribute(2, "Icon", icon);
        builder.AddAttribute(3, "Size", Size.Large);
        builder.AddAttribute(4, "Variant", Variant.Outlined);
        // A null href leaves the Href attribute out, so the button is not rendered as a link.
        if (href != null)
        {
            builder.AddAttribute(5, "Href", href);
        }
        // A null onClick adds no click handler. When present, the callback is bound to this
        // component, so it re-renders after the handler's task completes.
        if (onClick != null)
        {
            builder.AddAttribute(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        }
        // This class name is what the HoverStyles CSS targets for its grow-on-hover effect.
        builder.AddAttribute(7, "Class", "intro-hover-expand");
        builder.AddAttribute(8, "Style", OptionButtonStyle);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Builds a non-submitting form with one card: an 8-column signer name field and a 4-column
    /// date field, centred.
    /// </summary>
    private void AddSignature(RenderTreeBuilder builder, int sequence)
    {
        AddGrid(builder, sequence, Justify.Center, grid =>
            AddItem(grid, 0, 12, item => AddForm(item, 0, false, form => AddCard(form, 0, null, card => AddGrid(card, 0, Justify.Center, fields =>
            {
                // authorizedSigner is stored on the component, not on _model, and null maxLength
                // means no length cap is set on this field.
                AddItem(fields, 0, 8, field => AddTextField(field, 0, () => authorizedSigner, "Authorized Signer", null, authorizedSigner, value => authorizedSigner = value));
                // The date comes from _model.DateSubmitted and is displayed read-only, since
                // AddDateField always sets ReadOnly.
                AddItem(fields, 1, 4, field => AddDateField(field, 0, () => _model.DateSubmitted, "Date", _model.DateSubmitted, value => _model.DateSubmitted = value));
            })))));
    }

    /// <summary>
    /// Wraps content in a MudForm bound to _model. Every form built here shares _success and
    /// _errors, so whichever form reports last sets them.
    /// </summary>
    private void AddForm(RenderTreeBuilder builder, int sequence, bool submitOnValid, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudForm>(0);
        builder.AddAttribute(1, "Model", _model);
        // OnValidSubmit is attached only when requested. Stages 2 and 3 request it; stage 4 and
        // the signature form do not.
        if (submitOnValid)
        {
            builder.AddAttribute(2, "OnValidSubmit", new Func<Task>(OnValidSubmit));
        }
        // IsValid/IsValidChanged and Errors/ErrorsChanged form manual two-way bindings. The form
        // pushes changes into _success and _errors, and the next render passes them back in.
        builder.AddAttribute(3, "IsValid", _success);
        builder.AddAttribute(4, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => _success = value));
        builder.AddAttribute(5, "Errors", _errors);
        builder.AddAttribute(6, "ErrorsChanged", EventCallback.Factory.Create<string[]>(this, value => _errors = value));
        builder.AddAttribute(7, "ChildContent", content);
        // The capture runs with the MudForm instance once it exists, overwriting _form. It refers
        // to the most recently rendered form, which is the signature form on stages 5 and 6.
        builder.AddComponentReferenceCapture(8, value => _form = (MudForm)value);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a string text field with manual two-way binding. Value shows the current model
    /// value, and ValueChanged calls setValue and then re-renders this component.
    /// </summary>
    private void AddTextField(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string label, int? maxLength, string value, Action<string> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddAttribute(1, "For", field);
        // Required is set unconditionally, so every text field built by this helper is required
        // for the form's validation, whatever its label says.
        builder.AddAttribute(2, "Required", true);
        builder.AddAttribute(3, "Label", label);
        // A null maxLength omits the attribute entirely. Otherwise it caps input length, e.g. 5
        // characters for a zip field.
        if (maxLength.HasValue)
        {
            builder.AddAttribute(4, "MaxLength", maxLength.Value);
        }
        builder.AddAttribute(5, "Value", value);
        // The "For" expression only tells MudBlazor which property to validate against. The actual
        // write happens through setValue.
        builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Same pattern as AddTextField, but typed to DateTime, always required and always read-only.
    /// </summary>
    private void AddDateField(RenderTreeBuilder builder, int sequence, Expression<Func<DateTime>> field, string label, DateTime value, Action<DateTime> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTextField<DateTime>>(0);
        builder.AddAttribute(1, "For", field);
        builder.AddAttribute(2, "Required", true);
        builder.AddAttribute(3, "Label", label);
        // Read-only means ValueChanged is wired but the user cannot type a new date into this
        // field.
        builder.AddAttribute(4, "ReadOnly", true);
        builder.AddAttribute(5, "Value", value);
        builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a bool checkbox bound the same manual way as the text fields. It sets no Required
    /// flag, so an unchecked box never fails validation.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, string label, bool value, Action<bool> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudCheckBox<bool>>(0);
        builder.AddAttribute(1, "For", field);
        builder.AddAttribute(2, "Label", label);
        builder.AddAttribute(3, "Value", value);
        builder.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// A full-width (xs 12) grid item holding an h6 heading with centred text and a 25px top
    /// margin.
    /// </summary>
    private static void AddSectionHeader(RenderTreeBuilder builder, int sequence, string text)
    {
        AddItem(builder, sequence, 12, item => AddText(item, 0, Typo.h6, SectionHeaderStyle, PlainText(text)));
    }

    /// <summary>
    /// Encodes the value as plain text before delegating to the RenderFragment overload.
    /// </summary>
    private static void AddRow(RenderTreeBuilder builder, int sequence, string label, string value)
    {
        AddRow(builder, sequence, label, PlainText(value));
    }

    /// <summary>
    /// One label/value pair as two grid items of 3 and 9 columns, which together span one 12-column
    /// line. The region isolates their fixed sequence numbers 0 and 1.
    /// </summary>
    private static void AddRow(RenderTreeBuilder builder, int sequence, string label, RenderFragment value)
    {
        builder.OpenRegion(sequence);
        // Labels are always plain text; only the value can carry raw markup.
        AddItem(builder, 0, 3, item => AddText(item, 0, Typo.body1, null, PlainText(label)));
        AddItem(builder, 1, 9, item => AddText(item, 0, Typo.body1, null, value));
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a MudCard with its content inside MudCardContent. A null style leaves the Style
    /// attribute unset, as the signature form does.
    /// </summary>
    private static void AddCard(RenderTreeBuilder builder, int sequence, string style, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudCard>(0);
        if (style != null)
        {
            builder.AddAttribute(1, "Style", style);
        }
        // The inner lambda wraps the caller's fragment, so the content picks up MudCardContent's
        // padding rather than sitting directly in the card.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardContent>(0);
            card.AddAttribute(1, "ChildContent", content);
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a MudGrid. A null justify leaves the grid's own default alignment in place.
    /// </summary>
    private static void AddGrid(RenderTreeBuilder builder, int sequence, Justify? justify, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudGrid>(0);
        if (justify.HasValue)
        {
            builder.AddAttribute(1, "Justify", justify.Value);
        }
        builder.AddAttribute(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders one grid cell of xs columns out of 12. Style is optional and used only by the stage
    /// 1 heading.
    /// </summary>
    private static void AddItem(RenderTreeBuilder builder, int sequence, int xs, RenderFragment content, string style = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudItem>(0);
        // The attribute name is lower-case "xs", matching the MudItem parameter.
        builder.AddAttribute(1, "xs", xs);
        if (style != null)
        {
            builder.AddAttribute(2, "Style", style);
        }
        // Null content leaves the cell empty, which the confirmation stage relies on for its
        // spacer line.
        if (content != null)
        {
            builder.AddAttribute(3, "ChildContent", content);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders a MudText of the given typography. Color and style are added only when supplied;
    /// only the progress counter passes a color.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, Typo typo, string style, RenderFragment content, Color? color = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        builder.AddAttribute(1, "Typo", typo);
        if (color.HasValue)
        {
            builder.AddAttribute(2, "Color", color.Value);
        }
        if (style != null)
        {
            builder.AddAttribute(3, "Style", style);
        }
        builder.AddAttribute(4, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Turns a checkbox value into the word shown on the confirmation stage.
    /// </summary>
    private static string YesNo(bool value) => value ? "Yes" : "No";

    /// <summary>
    /// Wraps a string in a fragment that adds it as text content, so Blazor HTML-encodes it. The
    /// string is captured by the closure, and its value at render time is what appears.
    /// </summary>
    private static RenderFragment PlainText(string text) => builder => builder.AddContent(0, text);

    /// <summary>
    /// Wraps a string in a fragment that inserts it as raw HTML markup without encoding, so tags
    /// such as br take effect.
    /// </summary>
    private static RenderFragment RawMarkup(string markup) => builder => builder.AddMarkupContent(0, markup);
}
