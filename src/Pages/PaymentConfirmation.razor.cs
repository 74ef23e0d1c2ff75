/*
 * Handles the return from a payment step whose outcome arrives as query-string values bound to the
 * parameters below. On initialization, a zero result code with a positive amount rebuilds the
 * invoice list from one or two comma-separated fields and posts a payment record to the server's
 * Payment/MarkInvoicesPaid endpoint. The two private flags carry the outcome from
 * OnInitializedAsync to BuildRenderTree, which shows a loading wheel, a success message or a
 * failure message built from ResultMessage. A failed post switches the page to the failure view
 * with a replacement message.
 */
using System.Net.Http.Json;
using CaltaBex.Shared;
using CaltaBex.Utilities;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Serilog;
using KeyHubShared.Classes;
using CaltaBex.Utilities.HttpClientCustomProvider;

namespace CaltaBex.Pages;

[Route("/PaymentConfirmation")]
public class PaymentConfirmation : ComponentBase    {
    [Inject]
    private IJSRuntime JSRuntime { get; set; }
    
    
    [Inject]
    private PublicClient PublicClient { get; set; }
    
    [Parameter]
    [SupplyParameterFromQuery(Name = "ssl_amount")]
    public decimal Amount { get; set; }
    [Parameter]
    [SupplyParameterFromQuery(Name = "ssl_approval_code")]
    public string ApprovalCode { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "ssl_description")]
    public string InvoiceString { get; set; }
    [Parameter]
    [SupplyParameterFromQuery(Name = "udf_description2")]

    public string InvoiceString2 { get; set; }
    [Parameter]
    [SupplyParameterFromQuery(Name = "ssl_customer_id")]
    public string CustomerNo { get; set; }
    [Parameter]
    [SupplyParameterFromQuery(Name = "ssl_txn_id")]
    public string TransactionID { get; set; }
    [Parameter]
    [SupplyParameterFromQuery(Name = "ssl_result")]

    public int Result { get; set; } = 1;
    [Parameter]
    [SupplyParameterFromQuery(Name = "ssl_result_message")]

    public string ResultMessage { get; set; }
    
    [Parameter]
    [SupplyParameterFromQuery(Name = "ssl_card_number")]

    public string CardNumber { get; set; }
    
    [Parameter]
    [SupplyParameterFromQuery(Name = "ssl_bank_account_number")]

    public string BankNumber { get; set; }

    /// <summary>
    /// Written only by OnInitializedAsync; picks which message block BuildRenderTree draws once
    /// processing is over.
    /// </summary>
    private bool _isSuccessful;

    /// <summary>
    /// Starts true so any render that happens before initialization finishes shows only the title
    /// and the loading wheel.
    /// </summary>
    private bool _isProcessing = true;
    
    

    protected override async Task OnInitializedAsync()
    {
        // Both conditions must hold; a zero amount with result 0, or any non-zero result, goes
        // straight to the failure view showing the incoming ResultMessage unchanged.
        if (Result == 0 && Amount > 0)
        {
            _isSuccessful = true;
            // Each comma-separated entry becomes one invoice, e.g. "A,B" gives [A, B].
            var invoices = InvoiceString.Split(",").ToList();
            // The second field is appended only when it has non-whitespace content, so "A,B" plus
            // "C" gives [A, B, C].
            if (!string.IsNullOrWhiteSpace(InvoiceString2))
            {
                var moreInvoices = InvoiceString2.Split(",").ToList();
                invoices.AddRange(moreInvoices);
            }

            if (invoices.Count == 0)
            {
                invoices.Add(InvoiceString);
            }

            // CheckCardNo falls back to BankNumber only when CardNumber is null; an empty
            // CardNumber is kept as is.
            var paymentData = new WebPaymentTransaction()
            {
                CustomerNo = CustomerNo,
                Invoices = invoices,
                PaymentAmount = Amount,
                TransactionID = TransactionID,
                CheckCardNo = CardNumber ?? BankNumber
            };
            // Uses a whitespace test rather than the null test above, so an empty CardNumber with
            // a BankNumber gives "Check" with an empty CheckCardNo.
            paymentData.PaymentMethod = !string.IsNullOrWhiteSpace(CardNumber) ? "Credit" : "Check";
            try
            { 
                // Only an exception from this call reaches the catch; the returned response is not
                // read, so the success view stays for any response that comes back.
                await PublicClient.Client.PostAsJsonAsync("Payment/MarkInvoicesPaid", paymentData);
            }
            catch (Exception e)
            {
                Log.Error(e, "Error Marking Invoices Paid");
                _isSuccessful = false;
                // Replaces the incoming message so the failure view tells the user not to pay
                // again.
                ResultMessage = "Error recording payment. If you received a confirmation email please do not resubmit.";
            }
        }
        else
        {
            _isSuccessful = false;
        }

        // Reached on every path because the catch absorbs the exception, so the page always leaves
        // the loading state.
        _isProcessing = false;
    }

    /// <summary>
    /// Builds the markup by hand; each sequence number is a fixed constant per call site so the
    /// renderer can diff successive renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Payment Confirmation")));
        builder.CloseComponent();

        // Returning here leaves only the title and the wheel in the tree until initialization
        // clears the flag.
        if (_isProcessing)
        {
            builder.OpenComponent<LoadingWheel>(3);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudPaper>(4);
        builder.AddAttribute(5, "Height", "100%");
        builder.AddAttribute(6, "Width", "100%");
        builder.AddAttribute(7, "Outlined", false);
        builder.AddAttribute(8, "Elevation", 0);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudContainer>(10);
            paper.AddAttribute(11, "MaxWidth", MaxWidth.Medium);
            paper.AddAttribute(12, "Style", "margin-bottom: -95px; display: flex; flex-direction: column;");
            paper.AddAttribute(13, "ChildContent", (RenderFragment)(content =>
            {
                // Both branches produce a heading and a subheading with the same styling and
                // differ only in text and sequence numbers.
                if (_isSuccessful)
                {
                    content.OpenComponent<MudText>(14);
                    content.AddAttribute(15, "Color", Color.Primary);
                    content.AddAttribute(16, "Typo", Typo.h2);
                    content.AddAttribute(17, "Style", "margin-top: 40px;");
                    content.AddAttribute(18, "Align", Align.Center);
                    content.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(20, "Your payment was successful")));
                    content.CloseComponent();
                    content.AddMarkupContent(21, "\n");
                    content.OpenComponent<MudText>(22);
                    content.AddAttribute(23, "Color", Color.Secondary);
                    content.AddAttribute(24, "Typo", Typo.h4);
                    content.AddAttribute(25, "Style", "margin: 40px;");
                    content.AddAttribute(26, "Align", Align.Center);
                    content.AddAttribute(27, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(28, "Thank you for your order")));
                    content.CloseComponent();
                }
                else
                {
                    content.OpenComponent<MudText>(29);
                    content.AddAttribute(30, "Color", Color.Primary);
                    content.AddAttribute(31, "Typo", Typo.h2);
                    content.AddAttribute(32, "Style", "margin-top: 40px;");
                    content.AddAttribute(33, "Align", Align.Center);
                    content.AddAttribute(34, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(35, "Transaction failed")));
                    content.CloseComponent();
                    content.AddMarkupContent(36, "\n");
                    content.OpenComponent<MudText>(37);
                    content.AddAttribute(38, "Color", Color.Secondary);
                    content.AddAttribute(39, "Typo", Typo.h4);
                    content.AddAttribute(40, "Style", "margin: 40px;");
                    content.AddAttribute(41, "Align", Align.Center);
                    // AddContent renders ResultMessage as encoded text, unlike the literal strings
                    // above, which go in as markup.
                    content.AddAttribute(42, "ChildContent", (RenderFragment)(text => text.AddContent(43, ResultMessage)));
                    content.CloseComponent();
                }

                // The logo and the button below are drawn for both outcomes.
                content.OpenComponent<MudImage>(44);
                content.AddAttribute(45, "Src", "Images/RenlaLixLogoIcon.png");
                content.AddAttribute(46, "Height", 175);
                content.AddAttribute(47, "Width", 175);
                content.AddAttribute(48, "Style", "display: flex; margin: auto auto 40px;");
                content.CloseComponent();
                content.AddMarkupContent(49, "\n");

                // The button links to /catalog through Href instead of a click handler.
                content.OpenComponent<MudButton>(50);
                content.AddAttribute(51, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12.5 8c-2.65 0-5.05.99-6.9 2.6L2 7v9h9l-3.62-3.62c1.39-1.16 3.16-1.88 5.12-1.88 3.54 0 6.55 2.31 7.6 5.5l2.37-.78C21.08 11.03 17.15 8 12.5 8z\"/>");
                content.AddAttribute(52, "IconColor", Color.Secondary);
                content.AddAttribute(53, "Color", Color.Primary);
                content.AddAttribute(54, "ButtonType", ButtonType.Button);
                content.AddAttribute(55, "Variant", Variant.Outlined);
                content.AddAttribute(56, "Href", "/catalog");
                content.AddAttribute(57, "Style", "color: black; font-size: large; display:flex;margin: auto;");
                content.AddAttribute(58, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(59, "Return To Store")));
                content.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
