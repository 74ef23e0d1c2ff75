/*
 * Runs a multi-stage signup page. Each submit moves _stage forward by one until _maxStages, where
 * the form is validated and the user confirms in a dialog. After confirmation, the model is posted
 * as a new customer, a snackbar reports the result, and the user is sent to the site root. A text
 * summary of the same model is then sent, base64 encoded, as an application email.
 */
using KeyHubShared.Models;
using CaltaBex.Classes;
using CaltaBex.Shared;
using CaltaBex.Utilities.HttpClientCustomProvider;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Severity = MudBlazor.Severity;

namespace CaltaBex.Pages
{
    [Route("/Signup")]
    public partial class SignupForm : ComponentBase
    {
        private bool _success;
        /// <summary>
        /// Validated only once the last stage is reached; earlier stages advance without checking
        /// it.
        /// </summary>
        private MudForm _form;

        [CascadingParameter]
        public WebAppState WebAppState { get; set; }

        [Inject]
        private NavigationManager NavigationManager{ get; set; }

        [Inject]
        public AuthorizedKeyApiHttpClient HttpClient { get; set; }

        [Inject]
        public PublicClient PublicHttpClient { get; set; }

        [Inject]
        private IDialogService DialogService { get; set; }

        protected override void OnInitialized ()
        {
            // Stages count from 1, and SubmitForm adds one per submit, so with three stages two
            // submits reach the final validation.
            _stage = 1;
        }

        private async Task SubmitForm ()
        {
            if (_stage != _maxStages)
            {
                // Email is the only field checked before the last stage. Leaving stage 2 with a
                // blank or whitespace-only email shows an error and keeps _stage at 2.
                if(_stage == 2 && (string.IsNullOrWhiteSpace(_model.Email)))
                {
                    WebAppState.SendSnackbarNotification("An Email is required to submit an online application.", Severity.Error);
                    return;
                }
                _stage++;
            }
            else
            {
                // Validate runs before IsValid is read, so IsValid reflects the current field
                // values rather than an earlier state.
                await _form.Validate();

                if (_form.IsValid)
                {
                    await OnValidSubmit();
                }
                else
                {
                    await _form.Validate();
                }
            }
        }

        private async Task OnValidSubmit ()
        {
            DialogOptions options = new DialogOptions { CloseButton = true, MaxWidth = MaxWidth.ExtraExtraLarge };
            var dialog = DialogService.Show<SignupFormConfirmationDialog>("Confirmation To Submit", new DialogParameters { }, options);
            var result = await dialog.Result;

            // A cancelled or closed dialog leaves the form and stage unchanged, so the user can
            // edit and submit again.
            if (!result.Canceled) 
            {
                await FinalSubmission();

                // Runs after FinalSubmission whatever its outcome, so the email is sent even when
                // the post reported failure.
                await SendNewApplicationEmail();
            }
        }

        private async Task FinalSubmission ()
        {
            if (await PublicHttpClient.AddNewCustomerToProcess(_model))
            {
                WebAppState.SendSnackbarNotification("Successfully Submitted Application!", Severity.Success);
            }
            else 
            {
                WebAppState.SendSnackbarNotification("There was a problem submitting your Online Application. Please Contact Us.", Severity.Error);
            }

            // Navigation to the base URI happens on both success and failure, after the matching
            // snackbar is raised.
            NavigationManager.NavigateTo (NavigationManager.BaseUri);
        }

        private async Task SendNewApplicationEmail ()
        {
            ////Setup Email

            string message = 
                $@"
						Company Name: {_model.BusinessName}

						Company Phone: {_model.Phone}

						Company Fax: {_model.Fax}

						Company Email: {_model.Email}

						Billing Address: {_model.BillToAddress}
						Billing City: {_model.BillToCity}
						Billing State: {_model.BillToState}
						Billing Zip: {_model.BillToZip}

						Shipping Address: {_model.ShipToAddress}
						Shipping City: {_model.ShipToCity}
						Shipping State: {_model.ShipToState}
						Shipping Zip: {_model.ShipToZip}

						Owner/Officer Name: {_model.OffOwnName}

						Owner/Officer Position: {_model.OffOwnPosition}


						Authorized Buyer: {_model.AuthBuyerName}  /  {_model.AuthBuyerPhone}

						Accounts Payable Contact: {_model.APContactName}  /  {_model.APContactPhone}


						DEA: {_model.DEANo}

						NPI: {_model.HINNo}

						State License: {_model.StateLicenseNo}

						Sold To GLN: {_model.SoldToGLN}

						Ship To GLN: {_model.ShipToGLN}


						Retail: {(_model.BTRetail ? "Yes" : "No")}

						Wholesaler: {(_model.BTWhlsr ? "Yes" : "No")}

						Veterinarian: {(_model.BTVet ? "Yes" : "No")}

						Institutional/Hospice: {(_model.BTInstitutional ? "Yes" : "No")}

						Hospital/Clinic: {(_model.BTHospital ? "Yes" : "No")}

						LTC: {(_model.BTLTC ? "Yes" : "No")}

						Mail Order/PBM: {(_model.BTMail ? "Yes" : "No")}

						Speciality: {(_model.Specialty ? "Yes" : "No")}


						Uses Monthly Statements: {(_model.MonthlyStmt ? "Yes" : "No")}

						Email Statement Delivery: {(_model.StmtEmail ? "Yes" : "No")}

						USPS Statement Delivery: {(_model.StmtUSPS ? "Yes" : "No")}
						";

            // Encoding the multiline text as UTF-8 and then base64 turns it into a single ASCII
            // string, so its tabs, line breaks and any non-ASCII characters pass through the
            // request intact.
            string base64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(message));
            await PublicHttpClient.SendNewCustomerApplicationEmail(base64);
        }
    }
}
