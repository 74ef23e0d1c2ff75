/*
 * Draws a popup for paying the selected invoices by check or by card, building the Blazor render
 * tree by hand. A select at the top sets _pageState and awaits PageStateChanged, and the state
 * chooses which body is drawn: a card form, a check form, or a success or error summary. Both
 * forms share helpers for the invoice total, the billing address grid and the missing-address
 * notice, which read and write the component's fields (_billingAddress, _email, _check) and call
 * StateHasChanged after each edit. Every helper wraps its output in a region, so its own sequence
 * numbers start at zero without clashing with the caller's.
 */
using KeyHubShared.Models.PayTrace;
using CaltaBex.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace CaltaBex.Pages{
    public partial class PayTracePayment{
        /// <summary>
        /// Inline style for the dark red error lines drawn by AddErrorText, used for both
        /// validation errors and the missing-address notice.
        /// </summary>
        private const string ErrorTextStyle = "font-size: 0.8rem; color: #9a0000;";

        /// <summary>
        /// Raw style markup appended at the end of every render. Cascading popovers get z-index
        /// 2100, above the overlay's 1300, so the select's dropdown paints above an overlay.
        /// Outlined inputs with an end adornment get a fixed 10px padding.
        /// </summary>
        private const string PageStyle =
            "<style>\n" +
            "    div.mud-input-slot.mud-input-root-outlined.mud-input-root-adorned-end {\n" +
            "    padding: 10px !important;\n" +
            "    }\n" +
            "    .mud-popover-cascading-value{\n" +
            "    z-index: 2100;\n" +
            "    }\n" +
            "    \n" +
            "    .mud-overlay{\n" +
            "    z-index: 1300;\n" +
            "    }\n" +
            "</style>";

        /// <summary>
        /// Sequence numbers are literals tied to each call site, which lets Blazor's diff match
        /// frames between renders. They stay fixed even when branches are skipped, and helper calls
        /// take one number each because they open their own region.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The overlay is emitted only while _loading is true. AutoClose lets a click on it
            // raise VisibleChanged, which writes false back into _loading and removes the overlay
            // on the next render.
            if(_loading){
                builder.OpenComponent<MudOverlay>(0);
                builder.AddAttribute(1, "DarkBackground", false);
                builder.AddAttribute(2, "AutoClose", true);
                builder.AddAttribute(3, "Visible", _loading);
                builder.AddAttribute(4, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => { _loading = value; }));
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(overlay => {
                    overlay.OpenElement(6, "div");
                    overlay.AddAttribute(7, "style", "width: 100%; height: 100%; display: flex; justify-content: center;");
                    overlay.OpenElement(8, "div");
                    overlay.AddAttribute(9, "style", "width: 150px; height: 150px;");
                    overlay.OpenComponent<LoadingWheel>(10);
                    overlay.CloseComponent();
                    overlay.CloseElement();
                    overlay.CloseElement();
                }));
                builder.CloseComponent();
            }

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "style", "display: flex; flex-direction: row; justify-content: space-between; margin-bottom: 10px; align-items: center;");

            builder.OpenComponent<MudSelect<PaymentFormState>>(13);
            builder.AddAttribute(14, "Style", "margin-right: 10px;");
            builder.AddAttribute(15, "Variant", Variant.Outlined);
            builder.AddAttribute(16, "Value", _pageState);
            // Assigning _pageState before awaiting PageStateChanged means that method already sees
            // the newly chosen state.
            builder.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<PaymentFormState>(this, async value => {
                _pageState = value;
                await PageStateChanged();
            }));
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(select => {
                // In a result state, only the other result can be chosen. For example, in
                // SuccessDisplay the "Success" item is disabled and "Error" is enabled, and Check
                // and Card are not offered at all.
                if(_pageState == PaymentFormState.SuccessDisplay || _pageState == PaymentFormState.ErrorDisplay){
                    AddStateItem(select, 19, _pageState != PaymentFormState.ErrorDisplay, PaymentFormState.ErrorDisplay, "Error");
                    AddStateItem(select, 20, _pageState != PaymentFormState.SuccessDisplay, PaymentFormState.SuccessDisplay, "Success");
                } else {
                    // This branch is reached only when the state is neither result, so finished is
                    // false here and both Check and Card stay selectable.
                    var finished = _pageState == PaymentFormState.SuccessDisplay || _pageState == PaymentFormState.ErrorDisplay;
                    AddStateItem(select, 21, finished, PaymentFormState.CheckPayment, "Check");
                    AddStateItem(select, 22, finished, PaymentFormState.CreditCardPayment, "Card");
                }
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(23);
            builder.AddAttribute(24, "Typo", Typo.h6);
            builder.AddAttribute(25, "Style", "margin-right: 10px;");
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(text => text.AddContent(27, "Make A Payment For Selected Invoices")));
            builder.CloseComponent();

            builder.OpenComponent<MudIconButton>(28);
            builder.AddAttribute(29, "Variant", Variant.Outlined);
            builder.AddAttribute(30, "Color", Color.Error);
            // The close button does nothing but invoke the OnClosed callback; closing the popup is
            // left to whoever supplied it.
            builder.AddAttribute(31, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ => await OnClosed.InvokeAsync()));
            builder.AddAttribute(32, "Icon", Icons.Material.Filled.Close);
            builder.CloseComponent();

            builder.CloseElement();

            builder.AddMarkupContent(33, "<hr>");

            // Credit Card Form
            if (_pageState == PaymentFormState.CreditCardPayment){
                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "style", "padding:10px;");

                AddInvoiceTotal(builder, 36, " Total");
                AddHeading(builder, 37, "Enter Credit Card Details");

                // This empty div is written as raw markup so the element with id pt_hpf_form
                // exists in the DOM. This method never adds children to it.
                builder.AddMarkupContent(38, "<div id='pt_hpf_form'></div>");

                AddBillingAddress(builder, 39);

                builder.OpenComponent<MudButton>(40);
                builder.AddAttribute(41, "id", "ProtectForm");
                builder.AddAttribute(42, "Disabled", _submitDisabled);
                // In the card form this handler only disables Submit and re-renders; it makes no
                // payment call itself.
                builder.AddAttribute(43, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, _ => {
                    _submitDisabled = true;
                    StateHasChanged();
                }));
                builder.AddAttribute(44, "Variant", Variant.Outlined);
                builder.AddAttribute(45, "Color", Color.Primary);
                builder.AddAttribute(46, "Style", "margin-bottom: 5px;");
                builder.AddAttribute(47, "StartIcon", Icons.Material.Filled.Check);
                builder.AddAttribute(48, "ChildContent", (RenderFragment)(text => text.AddContent(49, "Submit")));
                builder.CloseComponent();

                AddMissingAddressNotice(builder, 50);

                // Each ProtectJS validation error is shown by its description with a leading
                // asterisk, and the list is skipped when null or empty.
                if(_protectJSValidationErrors != null && _protectJSValidationErrors.Count > 0){
                    foreach (var reason in _protectJSValidationErrors)
                    {
                        AddErrorText(builder, 51, "*" + reason.description);
                    }
                }

                builder.CloseElement();
            } else if (_pageState == PaymentFormState.CheckPayment){
                builder.OpenElement(52, "div");
                builder.AddAttribute(53, "style", "padding:10px;");

                AddInvoiceTotal(builder, 54, " Total");
                AddHeading(builder, 55, "Enter Details For Pay By Check");

                builder.OpenComponent<MudTextField<string>>(56);
                builder.AddAttribute(57, "Immediate", true);
                builder.AddAttribute(58, "Variant", Variant.Outlined);
                builder.AddAttribute(59, "DebounceInterval", 400d);
                // _check is dereferenced with no null check, so it must be assigned before the
                // state becomes CheckPayment. With Immediate and a 400 ms debounce, typed text is
                // pushed into _check after a pause in typing rather than on blur.
                builder.AddAttribute(60, "Value", _check!.account_number);
                builder.AddAttribute(61, "ValueChanged", EventCallback.Factory.Create<string>(this, value => {
                    _check.account_number = value;
                    StateHasChanged();
                }));
                builder.AddAttribute(62, "Label", "Account Number");
                builder.CloseComponent();

                builder.OpenComponent<MudTextField<string>>(63);
                builder.AddAttribute(64, "Class", "mb-2");
                builder.AddAttribute(65, "Immediate", true);
                builder.AddAttribute(66, "Variant", Variant.Outlined);
                builder.AddAttribute(67, "DebounceInterval", 400d);
                builder.AddAttribute(68, "Value", _check.routing_number);
                builder.AddAttribute(69, "ValueChanged", EventCallback.Factory.Create<string>(this, value => {
                    _check.routing_number = value;
                    StateHasChanged();
                }));
                builder.AddAttribute(70, "Label", "Routing Number");
                builder.CloseComponent();

                AddBillingAddress(builder, 71);

                builder.OpenComponent<MudButton>(72);
                builder.AddAttribute(73, "Disabled", _submitDisabled);
                // Submit is disabled and rendered before CheckSubmitted is awaited, so the button
                // already shows as disabled while that call runs. Nothing in this file enables it
                // again.
                builder.AddAttribute(74, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async _ => {
                    _submitDisabled = true;
                    StateHasChanged();
                    await CheckSubmitted();
                }));
                builder.AddAttribute(75, "Variant", Variant.Outlined);
                builder.AddAttribute(76, "Color", Color.Primary);
                builder.AddAttribute(77, "Style", "margin-bottom: 5px;");
                builder.AddAttribute(78, "StartIcon", Icons.Material.Filled.Check);
                builder.AddAttribute(79, "ChildContent", (RenderFragment)(text => text.AddContent(80, "Submit")));
                builder.CloseComponent();

                AddMissingAddressNotice(builder, 81);

                // Check validation errors are plain strings, unlike the card errors, so each is
                // printed directly after an asterisk.
                if(_checkValidationErrors != null && _checkValidationErrors.Count > 0){
                    foreach (var reason in _checkValidationErrors)
                    {
                        AddErrorText(builder, 82, "*" + reason);
                    }
                }

                builder.CloseElement();
            } else if (_pageState == PaymentFormState.SuccessDisplay){
                // On success the total is labelled "Total Paid", followed by the response's status
                // message.
                AddInvoiceTotal(builder, 83, " Total Paid");
                AddTransactionMessage(builder, 84);

                builder.OpenComponent<MudText>(85);
                builder.AddAttribute(86, "ChildContent", (RenderFragment)(text => text.AddContent(87, "You may close out of this popup.")));
                builder.CloseComponent();
            } else if (_pageState == PaymentFormState.ErrorDisplay){
                AddTransactionMessage(builder, 88);

                builder.OpenComponent<MudText>(89);
                builder.AddAttribute(90, "ChildContent", (RenderFragment)(text => text.AddContent(91, "Please check your entered information and try again.")));
                builder.CloseComponent();
            }

            // The style block is added last and outside every branch, so it is present in all four
            // states.
            builder.AddMarkupContent(92, PageStyle);
        }

        /// <summary>
        /// Adds one option to the state select. The label is placed inside raw markup in a bold tag
        /// without encoding, so every caller passes a fixed literal.
        /// </summary>
        private static void AddStateItem(RenderTreeBuilder builder, int sequence, bool disabled, PaymentFormState value, string label)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudSelectItem<PaymentFormState>>(0);
            builder.AddAttribute(1, "Disabled", disabled);
            builder.AddAttribute(2, "Value", value);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(item => item.AddMarkupContent(4, "<b>" + label + "</b>")));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Draws a section heading in button typography with a 15px bottom margin.
        /// </summary>
        private static void AddHeading(RenderTreeBuilder builder, int sequence, string heading)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Typo", Typo.button);
            builder.AddAttribute(2, "Style", "margin-bottom: 15px;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(4, heading)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Draws one line of red error text. Callers that loop pass the same sequence for every
        /// line, which produces repeated sibling regions.
        /// </summary>
        private static void AddErrorText(RenderTreeBuilder builder, int sequence, string message)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Typo", Typo.body1);
            builder.AddAttribute(2, "Style", ErrorTextStyle);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(4, message)));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Draws the caption and the amount. "Invoice" becomes plural when Invoices holds more than
        /// one entry: three invoices with caption " Total" give "Invoices Total", and one gives
        /// "Invoice Total". Invoices must be non-null. The amount uses the current culture's
        /// currency format with two decimals, so 1234.5 shows as "$1,234.50" under en-US.
        /// </summary>
        private void AddInvoiceTotal(RenderTreeBuilder builder, int sequence, string caption)
        {
            builder.OpenRegion(sequence);

            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Typo", Typo.button);
            builder.AddAttribute(2, "Style", "margin-bottom: 15px;");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => {
                text.AddContent(4, "Invoice" + (Invoices!.Count > 1 ? "s" : ""));
                text.AddContent(5, caption);
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudText>(6);
            builder.AddAttribute(7, "Class", "mb-2");
            builder.AddAttribute(8, "Typo", Typo.body1);
            builder.AddAttribute(9, "Style", "margin-bottom: 15px;");
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(11, _invoiceTotal.ToString("C2"))));
            builder.CloseComponent();

            builder.CloseRegion();
        }

        /// <summary>
        /// Draws the billing address grid, shared by both forms. The customer name fills the full
        /// row (xs 12) as a disabled text-variant field. The other fields, including the receipt
        /// email, take half a row each (xs 6).
        /// </summary>
        private void AddBillingAddress(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);

            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Class", "mb-2");
            builder.AddAttribute(2, "Typo", Typo.button);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(4, "Billing Address")));
            builder.CloseComponent();

            builder.OpenComponent<MudGrid>(5);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(grid => {
                // Each setter lambda writes straight into _billingAddress or _email, so edits
                // change the component's fields with no copy, and _billingAddress must be non-null
                // before either form renders.
                AddGridTextField(grid, 7, 12, _billingAddress!.name, value => _billingAddress.name = value, "Customer", disabled: true, variant: Variant.Text);
                AddGridTextField(grid, 8, 6, _billingAddress.street_address, value => _billingAddress.street_address = value, "Street Address");
                AddGridTextField(grid, 9, 6, _billingAddress.street_address2, value => _billingAddress.street_address2 = value, "Address 2");
                AddGridTextField(grid, 10, 6, _billingAddress.state, value => _billingAddress.state = value, "State");
                AddGridTextField(grid, 11, 6, _billingAddress.city, value => _billingAddress.city = value, "City");
                AddGridTextField(grid, 12, 6, _billingAddress.zip, value => _billingAddress.zip = value, "Zipcode", cssClass: "mb-2");
                AddGridTextField(grid, 13, 6, _email, value => _email = value, "Receipt Email", cssClass: "mb-2");
            }));
            builder.CloseComponent();

            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps one text field in a grid item of width xs. Class and Disabled are added only when
        /// requested, and their fixed sequences 4 and 5 are simply skipped otherwise. Every edit
        /// calls setValue and then StateHasChanged, so checks such as the missing-address notice
        /// are evaluated again against the new value.
        /// </summary>
        private void AddGridTextField(RenderTreeBuilder builder, int sequence, int xs, string? value, Action<string> setValue, string label, bool disabled = false, Variant variant = Variant.Outlined, string? cssClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", xs);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(item => {
                item.OpenComponent<MudTextField<string>>(3);
                if(cssClass != null){
                    item.AddAttribute(4, "Class", cssClass);
                }
                if(disabled){
                    item.AddAttribute(5, "Disabled", true);
                }
                item.AddAttribute(6, "Immediate", true);
                item.AddAttribute(7, "Variant", variant);
                item.AddAttribute(8, "Value", value);
                item.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create<string>(this, newValue => {
                    setValue(newValue);
                    StateHasChanged();
                }));
                item.AddAttribute(10, "Label", label);
                item.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void AddMissingAddressNotice(RenderTreeBuilder builder, int sequence)
        {
            // The notice appears if any of name, street, state, city or zip is null, empty or only
            // whitespace; for example, a city of "  " triggers it. Address 2 and the receipt email
            // are not checked.
            if(string.IsNullOrWhiteSpace(_billingAddress!.name) || string.IsNullOrWhiteSpace(_billingAddress.street_address) || string.IsNullOrWhiteSpace(_billingAddress.state) || string.IsNullOrWhiteSpace(_billingAddress.city) || string.IsNullOrWhiteSpace(_billingAddress.zip)){
                AddErrorText(builder, sequence, "*Missing Full Billing Address");
            }
        }

        /// <summary>
        /// Prefers the ProtectJS response's status message and falls back to the check response's.
        /// If neither is set, the region is left empty. The two branches use different sequence
        /// numbers, so the diff treats their text components as separate frames.
        /// </summary>
        private void AddTransactionMessage(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            if(_protectJSTransactionResponse != null){
                builder.OpenComponent<MudText>(0);
                builder.AddAttribute(1, "Class", "mb-2");
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(text => text.AddContent(3, _protectJSTransactionResponse.status_message)));
                builder.CloseComponent();
            } else if(_checkTransactionResponse != null){
                builder.OpenComponent<MudText>(4);
                builder.AddAttribute(5, "Class", "mb-2");
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(7, _checkTransactionResponse.status_message)));
                builder.CloseComponent();
            }
            builder.CloseRegion();
        }
    }
}
