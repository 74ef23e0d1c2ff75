/*
 * Stands in for PayTrace's protect.js (https://protect.paytrace.com/js/protect.min.js), which can't be
 * used here. It defines the global PTPayment with the calls the storefront makes: setup draws plain card
 * fields (number, expiration month and year, CSC) into #pt_hpf_form instead of PayTrace's hosted iframe;
 * validate hands the invalid fields to its callback as { responseCode, description }, later, as PayTrace's
 * hosted fields answer (after the click that asked has been handled); process resolves to
 * { success, message: { hpf_token, enc_key } }. No card data leaves the page; the store API stand-in
 * declines every payment made with the token.
 */
(function () {
    "use strict";

    var fields = [
        { id: "pt_cc_number", label: "Card Number", autocomplete: "cc-number", responseCode: "35",
          description: "Please provide a valid Credit Card Number.",
          valid: function (v) { return /^\d{13,19}$/.test(v.replace(/[\s-]/g, "")); } },
        { id: "pt_exp_month", label: "Expiration Month (MM)", autocomplete: "cc-exp-month", responseCode: "43",
          description: "Please provide a valid Expiration Month.",
          valid: function (v) { return /^(0?[1-9]|1[0-2])$/.test(v); } },
        { id: "pt_exp_year", label: "Expiration Year (YYYY)", autocomplete: "cc-exp-year", responseCode: "44",
          description: "Please provide a valid Expiration Year.",
          valid: function (v, values) {
              var now = new Date();
              return /^\d{4}$/.test(v) && (Number(v) > now.getFullYear() ||
                  (Number(v) === now.getFullYear() && Number(values.pt_exp_month) >= now.getMonth() + 1));
          } },
        { id: "pt_csc", label: "CSC", autocomplete: "cc-csc", responseCode: "148",
          description: "Please provide a valid CSC.",
          valid: function (v) { return /^\d{3,4}$/.test(v); } }
    ];

    var clientKey = null;

    function values() {
        var result = {};
        fields.forEach(function (field) {
            var input = document.getElementById(field.id);
            result[field.id] = input ? input.value.trim() : "";
        });
        return result;
    }

    function errors() {
        var entered = values();
        return fields
            .filter(function (field) { return !field.valid(entered[field.id], entered); })
            .map(function (field) { return { responseCode: field.responseCode, description: field.description }; });
    }

    function randomHex(bytes) {
        var buffer = new Uint8Array(bytes);
        window.crypto.getRandomValues(buffer);
        return Array.prototype.map.call(buffer, function (b) { return ("0" + b.toString(16)).slice(-2); }).join("");
    }

    window.PTPayment = {
        setup: function (options) {
            var key = options && options.authorization && options.authorization.clientKey;
            var form = document.getElementById("pt_hpf_form");
            if (!key) {
                return Promise.reject({ success: false, message: "authorization.clientKey is missing" });
            }
            if (!form) {
                return Promise.reject({ success: false, message: "#pt_hpf_form is missing" });
            }

            clientKey = key;
            form.innerHTML = "";
            fields.forEach(function (field) {
                var label = document.createElement("label");
                label.style.display = "block";
                label.style.marginBottom = "8px";
                label.textContent = field.label + " ";
                var input = document.createElement("input");
                input.id = field.id;
                input.type = "text";
                input.inputMode = "numeric";
                input.autocomplete = field.autocomplete;
                label.appendChild(input);
                form.appendChild(label);
            });
            return Promise.resolve({ success: true, message: "ready" });
        },

        validate: function (callback) {
            var invalid = errors();
            setTimeout(function () { callback(invalid); }, 0);
        },

        process: function () {
            if (!clientKey) {
                return Promise.reject({ success: false, message: "PTPayment.setup was not called" });
            }
            var invalid = errors();
            if (invalid.length > 0) {
                return Promise.reject({ success: false, message: invalid });
            }
            return Promise.resolve({ success: true, message: { hpf_token: randomHex(16), enc_key: randomHex(16) } });
        }
    };
})();
