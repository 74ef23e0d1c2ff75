// Clears the browser's cache storage, so a page error does not keep serving stale files.
window.ClearCache = async function () {
    if (!window.caches) {
        return;
    }
    const keys = await caches.keys();
    await Promise.all(keys.map(key => caches.delete(key)));
};

// Downloads a file handed over as base64.
window.saveAsFile = function (fileName, base64) {
    const link = document.createElement("a");
    link.download = fileName;
    link.href = "data:application/octet-stream;base64," + base64;
    document.body.appendChild(link);
    link.click();
    document.body.removeChild(link);
};

// The address of PayTrace's protect.js: the setting ProtectJSAddress, handed over by Program.cs at start.
let protectJSAddress = null;
let protectJSLoading = null;

window.SetProtectJSAddress = function (address) {
    protectJSAddress = address;
};

function loadProtectJS() {
    if (!protectJSLoading) {
        protectJSLoading = new Promise(function (resolve, reject) {
            const script = document.createElement("script");
            script.src = protectJSAddress;
            script.onload = resolve;
            script.onerror = function () {
                protectJSLoading = null;
                reject("Could not load " + protectJSAddress);
            };
            document.head.appendChild(script);
        });
    }
    return protectJSLoading;
}

// Sets PayTrace's protect.js up with the client key in #pt_hpf_form; a click of the ProtectForm button then
// hands the payment panel the card's token, the validation reasons or the error.
window.ProtectJSSetup = async function (clientKey, dotNetReference) {
    try {
        await loadProtectJS();
        await PTPayment.setup({ authorization: { clientKey: clientKey } });
    } catch (error) {
        await dotNetReference.invokeMethodAsync("ProtectJSCatchError", error instanceof Error ? error.message : error);
        return;
    }

    document.getElementById("ProtectForm").onclick = function () {
        PTPayment.validate(function (validationErrors) {
            if (validationErrors.length > 0) {
                dotNetReference.invokeMethodAsync("ProtectJSSubmitError", validationErrors);
                return;
            }
            PTPayment.process().then(function (tokenResponse) {
                dotNetReference.invokeMethodAsync("ProtectJSSubmitted", tokenResponse);
            }, function (error) {
                dotNetReference.invokeMethodAsync("ProtectJSCatchError", error instanceof Error ? error.message : error);
            });
        });
    };
};
