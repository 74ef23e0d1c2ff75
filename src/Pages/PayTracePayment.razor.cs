/*
 * Takes payment for a set of invoices, either by card through PayTrace's ProtectJS in the browser
 * or by check (ACH) through the API client, charging the sum of their balances. The form opens on
 * check payment, and PageStateChanged acts on whichever _pageState is set: it either sets up
 * ProtectJS or closes the form. Card payment takes two steps. SetupProtectAccess fetches an OAuth
 * token and a client key and hands them, with a .NET object reference, to JavaScript. JavaScript
 * later calls back ProtectJSSubmitted, ProtectJSSubmitError or ProtectJSCatchError. Both payment
 * paths end by setting _pageState to a success or error display and rendering.
 */
using KeyHubShared.Models;
using KeyHubShared.Models.PayTrace;
using CaltaBex.Classes;
using CaltaBex.Shared;
using CaltaBex.Utilities.HttpClientCustomProvider;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using System.Web;
using Microsoft.Extensions.Configuration;

namespace CaltaBex.Pages{
    [Authorize]
    public partial class PayTracePayment: ComponentBase, IDisposable{
        [Inject]
        private IDialogService DialogService { get; set; } = default!;

        [Inject]
        public AuthorizedKeyApiHttpClient HttpClient { get; set; } = default!;

        [Inject]
        public IJSRuntime JSRuntime { get; set; } = default!;
        
        [CascadingParameter]
        public WebAppState WebAppState { get; set; } = default!;

        [Parameter]
        public HashSet<Invoice>? Invoices {get; set;} = default!;

        [Parameter]
        public EventCallback OnClosed { get; set; }

        /// <summary>
        /// Sum of the selected invoices' balances, worked out once in OnInitializedAsync and
        /// charged by both payment paths.
        /// </summary>
        private decimal _invoiceTotal = 0;

        private ProtectJSClientKey? _protectJSClientKey;
        /// <summary>
        /// These two are filled from the hpf_token and enc_key entries that ProtectJS sends back to
        /// ProtectJSSubmitted.
        /// </summary>
        private string? _protectJS_HPFToken;
        private string? _protectJS_ENCKey;
        /// <summary>
        /// Set by SetupProtectAccess for card payments and fetched again by CheckSubmitted;
        /// ProtectJSSubmitted refuses to submit without it.
        /// </summary>
        private string? _oAuthToken;

        private ProtectJSTokenResponse? _protectJSInstance;
        /// <summary>
        /// Reasons shown for a failed card entry; PageStateChanged resets them to null.
        /// </summary>
        private List<ProtectJSValidationResponseReason>? _protectJSValidationErrors;
        private ProtectJSTransactionResponse? _protectJSTransactionResponse;

        /// <summary>
        /// Messages from the check form's checks; an empty list means the form passed.
        /// </summary>
        private List<string>? _checkValidationErrors;
        private CheckResponse? _checkTransactionResponse;

        /// <summary>
        /// Built from the selected customer's ship-to address in OnInitializedAsync and sent with
        /// either kind of payment.
        /// </summary>
        private BillingAddress? _billingAddress;

        private Check? _check;
        private string? _email;

        private bool _loading = false;

        private bool _submitDisabled = false;

        /// <summary>
        /// Lets the JavaScript side call the JSInvokable methods on this instance; created at
        /// initialization and released in Dispose.
        /// </summary>
        private DotNetObjectReference<PayTracePayment>? _payTracePaymentReference;

        /// <summary>
        /// Starts on CheckPayment, so ProtectJS is not set up until the state becomes
        /// CreditCardPayment and PageStateChanged runs.
        /// </summary>
        private PaymentFormState _pageState = PaymentFormState.CheckPayment;
        public enum PaymentFormState{
            CreditCardPayment,
            CheckPayment,
            ErrorDisplay,
            SuccessDisplay
        }

        /// <summary>
        /// Releasing the object reference stops JavaScript from calling back into a component that
        /// is gone.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            _payTracePaymentReference?.Dispose();
        }

        /// <summary>
        /// Raises OnClosed for the parent and re-renders; reached on a negative total and from both
        /// display states in PageStateChanged.
        /// </summary>
        public async Task Close(){
            await OnClosed.InvokeAsync();
            StateHasChanged();
        }

        protected override async Task OnInitializedAsync()
        {
            _submitDisabled = false;

            _payTracePaymentReference = DotNetObjectReference.Create(this);

            // Example: balances of 120.00 and 30.50 give 150.50; negative balances can pull the
            // sum below zero.
            _invoiceTotal = Invoices.Sum(x=>x.Balance);

            _billingAddress = new BillingAddress();

            // The name is the customer number and name joined by a space, e.g. number 1001 and
            // name X give "1001 X".
            _billingAddress.name = WebAppState.SelectedCustomer.CustomerNo + " " + WebAppState.SelectedCustomer.CustomerName;
            _billingAddress.city = WebAppState.SelectedCustomer.ShipToCity;
            _billingAddress.state = WebAppState.SelectedCustomer.ShipToState;
            _billingAddress.street_address = WebAppState.SelectedCustomer.ShipToAddress1;
            _billingAddress.street_address2 = WebAppState.SelectedCustomer.ShipToAddress2 + " " + WebAppState.SelectedCustomer.ShipToAddress3;
            
            // A negative total closes the form through OnClosed; initialization still goes on
            // afterwards and creates the check model.
            if(_invoiceTotal < 0){
                await Close();
            }

            _check = new Check();
        }

        /// <summary>
        /// A blank token or the "ERROR" string from the API client stops the chain and is only
        /// logged, and so does a blank or "ERROR" client key. On success, ProtectJSSetup receives
        /// the key and the object reference for its callbacks.
        /// </summary>
        public async Task SetupProtectAccess(){
            _loading = true;
            // The await yields, so a render started by a UI event can show the loading state
            // before the network calls.
            await Task.Delay(100);
            _oAuthToken = await this.HttpClient.GetPayTraceOAuthToken();

            if(!String.IsNullOrWhiteSpace(_oAuthToken) && _oAuthToken != "ERROR"){
                Serilog.Log.Information("PayTrace Payment: Token successful");

                var protectJSClientKeyResponse = await this.HttpClient.GetPayTraceProtectJSClientKey(_oAuthToken);

                _protectJSClientKey = new ProtectJSClientKey(){ clientKey = protectJSClientKeyResponse.clientKey };
                if(!String.IsNullOrWhiteSpace(_protectJSClientKey.clientKey) && _protectJSClientKey.clientKey != "ERROR"){

                    await JSRuntime.InvokeAsync<object>("ProtectJSSetup", _protectJSClientKey.clientKey, _payTracePaymentReference);

                } else {
                    Serilog.Log.Error("PayTrace Payment: ProtectJS Client Key Not Found");
                }

            } else {
                Serilog.Log.Error("PayTrace Payment: Error Generating ProtectJS Token");
            }

            _loading = false;
        }

        /// <summary>
        /// Called from JavaScript once ProtectJS has tokenized the card. A missing token or key in
        /// the message dictionary, or no OAuth token from SetupProtectAccess, ends in the error
        /// display without contacting the API.
        /// </summary>
        [JSInvokable("ProtectJSSubmitted")]
        public async Task ProtectJSSubmitted(ProtectJSTokenResponse tokenResponse)
        {
            _loading = true;
            await Task.Delay(100);

            StateHasChanged();

            tokenResponse.message.TryGetValue("hpf_token", out _protectJS_HPFToken);
            tokenResponse.message.TryGetValue("enc_key", out _protectJS_ENCKey);

            if(
                string.IsNullOrWhiteSpace(_protectJS_HPFToken) 
                || string.IsNullOrWhiteSpace(_protectJS_ENCKey) 
                || string.IsNullOrWhiteSpace(_oAuthToken)
            ){
                Serilog.Log.Error("ProtectJS Submission Fail - HPF / ENC Not Found Or oAuth Not Available");
                _loading = false;

                _pageState = PaymentFormState.ErrorDisplay;

                StateHasChanged();
                await Task.Delay(300);   // Keeps From Being Auto Rendered

                StateHasChanged();

                return;
            }

            // The name is set again from the currently selected customer before submitting.
            _billingAddress.name = WebAppState.SelectedCustomer.CustomerNo + " " + WebAppState.SelectedCustomer.CustomerName;

            // The amount is the total computed at initialization, not re-read from the invoices;
            // only the invoice numbers are sent.
            var createTransactionModel = new ProtectJSSubmissionData()
            {
                amount = _invoiceTotal,
                enc_key = _protectJS_ENCKey,
                hpf_token = _protectJS_HPFToken,
                oAuthToken = _oAuthToken,
                billing_address = _billingAddress,
                customerNo = WebAppState.SelectedCustomer.CustomerNo,
                invoices = Invoices.Select(invoice=>invoice.InvoiceNo).ToList(),
                email = _email
            };

            _protectJSTransactionResponse = await HttpClient.SubmitPayTraceProtectJSTransaction(createTransactionModel);

            _loading = false;

            // The response's success flag alone picks the display state.
            _pageState = _protectJSTransactionResponse.success ? PaymentFormState.SuccessDisplay : PaymentFormState.ErrorDisplay;

            StateHasChanged();
            await Task.Delay(300);   // Keeps From Being Auto Rendered

            StateHasChanged();
        }

        /// <summary>
        /// Called from JavaScript with ProtectJS's validation reasons; submit is enabled again so
        /// the user can correct the entry.
        /// </summary>
        [JSInvokable("ProtectJSSubmitError")]
        public async Task ProtectJSSubmitError(List<ProtectJSValidationResponseReason> errors)
        {
            _protectJSValidationErrors = errors;
            _submitDisabled = false;
            StateHasChanged();
        }

        /// <summary>
        /// Called from JavaScript when ProtectJS fails without reasons; the raw value is logged and
        /// one generic reason is shown.
        /// </summary>
        [JSInvokable("ProtectJSCatchError")]
        public async Task ProtectJSCatchError(object? tokenResponse)
        {
            Serilog.Log.Error("ProtectJS Error: " + tokenResponse?.ToString());
            _protectJSValidationErrors = new List<ProtectJSValidationResponseReason>{
                new ProtectJSValidationResponseReason(){ description = "Unknown Error" }
            };
            _submitDisabled = false;
            StateHasChanged();
        }

        /// <summary>
        /// Runs local checks first, then fetches a token, submits the ACH transaction and, on
        /// success, sends a notification email. Example: a routing number of "12345678" gives only
        /// "Routing Number Must Be 9 Digits". A blank routing number gives only "Please Enter
        /// Routing Number", because the length check skips blank values.
        /// </summary>
        public async Task CheckSubmitted(){
            _loading = true;
            await Task.Delay(100);
            
            _checkValidationErrors = new List<string>();
            if(_check == null){ _check = new Check(); }
            if(string.IsNullOrWhiteSpace(_check.account_number)){
                _checkValidationErrors.Add("Please Enter Account Number");
            }
            if(String.IsNullOrWhiteSpace(_check.routing_number)){
                _checkValidationErrors.Add("Please Enter Routing Number");
            }
            if(!String.IsNullOrWhiteSpace(_check.routing_number) && _check.routing_number.Length != 9){
                _checkValidationErrors.Add("Routing Number Must Be 9 Digits");
            }
            
            // Any message stops here with the form still editable, before any API call.
            if(_checkValidationErrors.Count > 0){
                _loading = false;
                _submitDisabled = false;
                StateHasChanged();
                return;
            }

            // A fresh token is fetched for each check submission rather than reusing one from card
            // set-up.
            _oAuthToken = await this.HttpClient.GetPayTraceOAuthToken();

            if(!String.IsNullOrWhiteSpace(_oAuthToken) && _oAuthToken != "ERROR"){
                _billingAddress.name = WebAppState.SelectedCustomer.CustomerNo + " " + WebAppState.SelectedCustomer.CustomerName;

                var checkSubmissionModel = new CheckSubmissionData()
                {
                    amount = _invoiceTotal,
                    check = _check,
                    oAuthToken = _oAuthToken,
                    billing_address = _billingAddress,
                    customerNo = WebAppState.SelectedCustomer.CustomerNo,
                    invoices = Invoices.Select(invoice=>invoice.InvoiceNo).ToList(),
                    email = _email
                };

                _checkTransactionResponse = await HttpClient.SubmitPayTraceACHTransaction(checkSubmissionModel);

                // Only a successful ACH transaction sends the email, with invoice numbers joined
                // by commas, e.g. "A1,A2".
                if(_checkTransactionResponse.success){
                    // A failed email is logged as a warning and does not change the outcome shown.
                    try{
                        await this.HttpClient.SendSuccessfulPayTraceTransactionEmail(WebAppState.SelectedCustomer.CustomerNo, WebAppState.SelectedCustomer.ARDivisionNo, string.Join(",", Invoices.Select(invoice=>invoice.InvoiceNo)));
                    } catch (Exception e){
                        Serilog.Log.Warning(e, "Error Sending PayTrace Transaction Success Email");
                    }
                }
            }

            _loading = false;

            // When the token fetch failed, no transaction was sent and this reads whatever
            // response an earlier attempt left; a null response counts as failure.
            _pageState = _checkTransactionResponse?.success == true ? PaymentFormState.SuccessDisplay : PaymentFormState.ErrorDisplay;

            StateHasChanged();
            await Task.Delay(300);   // Keeps From Being Auto Rendered

            StateHasChanged();
        }
        
        /// <summary>
        /// Clears both forms' errors, then acts on the current _pageState. CreditCardPayment sets
        /// up ProtectJS, CheckPayment needs nothing, and both display states close the form. The
        /// loading flag covers the whole switch, including the delay before the errors are cleared.
        /// </summary>
        private async Task PageStateChanged(){
            _loading = true;

            _submitDisabled = false;
            StateHasChanged();
            await Task.Delay(300);   // Keeps From Being Auto Rendered

            _protectJSValidationErrors = null;
            _checkValidationErrors = new List<string>();

            switch(_pageState){
                case PaymentFormState.CreditCardPayment:
                    await SetupProtectAccess();
                    break;
                case PaymentFormState.CheckPayment:
                    // Do Nothing
                    break;
                case PaymentFormState.ErrorDisplay:
                    await Close();
                    break;
                case PaymentFormState.SuccessDisplay:
                    await Close();
                    break;
            }

            _loading = false;

            StateHasChanged();
        }
    }
}
