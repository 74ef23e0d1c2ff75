/*
 * Stands in for the store API server's MultiFactorAuth routes, which can't be had here: a random
 * six-digit code, valid for ten minutes, is "e-mailed" by printing it on the console with the
 * address; a valid code yields a new random hex hash kept for that address, which
 * ValidateStoredAuthHash then accepts.
 */
using System.Security.Cryptography;
using KeyHubShared.Models;

namespace StoreApi;

public static class MultiFactorAuthRoutes
{
    private static readonly TimeSpan CodeLifetime = TimeSpan.FromMinutes(10);

    public static void MapMultiFactorAuthRoutes(this WebApplication app)
    {
        var multiFactorAuth = app.MapGroup("/MultiFactorAuth");

        multiFactorAuth.MapGet("GenerateMultiFactorCode", (StoreData store, string? email) =>
        {
            lock (store.Sync)
            {
                var login = store.Login(email);
                if (login == null)
                {
                    return Results.NotFound();
                }

                var code = new MultiFactorCode(RandomNumberGenerator.GetInt32(1_000_000).ToString("D6"), StoreData.Now.Add(CodeLifetime));
                store.MultiFactorCodes[login.Email] = code;
                store.SendEmail(login.Email, "Your verification code",
                    $"Your verification code is {code.Code}. It expires at {code.Expires:t}.");
                return Results.Ok();
            }
        });

        multiFactorAuth.MapGet("ValidateMultiFactorCode", (StoreData store, string? email, string? code) =>
        {
            var response = new MultiFactorAuthResponse();
            if (email != null && store.MultiFactorCodes.TryGetValue(email.Trim(), out var sent) &&
                sent.Expires > StoreData.Now && sent.Code == code?.Trim() &&
                store.MultiFactorCodes.TryRemove(new KeyValuePair<string, MultiFactorCode>(email.Trim(), sent)))
            {
                response.Valid = true;
                response.NewAuthHash = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
                store.AuthHashes.GetOrAdd(email.Trim(), _ => new())[response.NewAuthHash] = true;
            }

            return Results.Ok(response);
        });

        multiFactorAuth.MapGet("ValidateStoredAuthHash", (StoreData store, string? email, string? authHash) =>
            Results.Ok(new MultiFactorAuthResponse
            {
                Valid = email != null && authHash != null &&
                        store.AuthHashes.TryGetValue(email.Trim(), out var hashes) && hashes.ContainsKey(authHash.Trim())
            }));
    }
}
