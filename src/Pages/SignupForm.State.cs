/*
 * Holds the signup form's private state: the current stage, starting at 1 of six, collected error
 * messages, the SignupInfo being filled, and the signer name.
 */
using Microsoft.AspNetCore.Components;
using KeyHubShared.Models;

namespace CaltaBex.Pages
{
    public partial class SignupForm : ComponentBase
    {
        private readonly uint _maxStages = 6;
        private uint _stage = 1;
        private string[] _errors = Array.Empty<string>();
        private SignupInfo _model = new SignupInfo();
        private string authorizedSigner = "";

        public SignupForm()
        {
        }
    }
}
