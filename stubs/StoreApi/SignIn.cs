/*
 * Stands in for the sign-in service (the B2C tenant), which can't be had here. It serves just the
 * OpenID Connect parts the storefront's OIDC client calls: discovery, authorize with a one-field
 * e-mail form (no password), token (authorization code with the PKCE S256 check), userinfo and
 * end-session. Redirects go only to the storefront origins. The id and access tokens are JWTs
 * signed with a key made at start; CallerEmail reads the caller of a store API route from the
 * bearer access token.
 */
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.WebUtilities;
using Serilog;

namespace StoreApi;

public static class SignIn
{
    private const string SessionCookie = "signin-session";
    private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(1);
    private static readonly byte[] SigningKey = RandomNumberGenerator.GetBytes(32);
    private static readonly ConcurrentDictionary<string, string> Sessions = new();
    private static readonly ConcurrentDictionary<string, AuthorizationCode> Codes = new();

    private record AuthorizationCode(string Email, Dictionary<string, string> Request, DateTimeOffset Expires);

    public static void MapSignIn(this WebApplication app, string[] storefrontOrigins)
    {
        bool Allowed(string? address) =>
            Uri.TryCreate(address, UriKind.Absolute, out var uri) &&
            storefrontOrigins.Contains(uri.GetLeftPart(UriPartial.Authority), StringComparer.OrdinalIgnoreCase);

        app.MapGet("/.well-known/openid-configuration", (HttpRequest request) =>
        {
            var issuer = Issuer(request);
            // The document has no jwks_uri, which OpenID Connect Discovery requires of a real
            // provider. Here the tokens are HS256-signed with SigningKey, which is made fresh at
            // each start, so they can be checked only against this process's key, and every token
            // and code stops working on restart.
            return Results.Json(new Dictionary<string, object>
            {
                ["issuer"] = issuer,
                ["authorization_endpoint"] = issuer + "oauth2/authorize",
                ["token_endpoint"] = issuer + "oauth2/token",
                ["userinfo_endpoint"] = issuer + "oauth2/userinfo",
                ["end_session_endpoint"] = issuer + "oauth2/logout",
                ["response_types_supported"] = new[] { "code" },
                ["grant_types_supported"] = new[] { "authorization_code" },
                ["code_challenge_methods_supported"] = new[] { "S256" },
                ["subject_types_supported"] = new[] { "public" },
                ["id_token_signing_alg_values_supported"] = new[] { "HS256" },
                ["claims_supported"] = new[] { "sub", "emails", "iss", "aud", "nonce", "iat", "exp" }
            });
        });

        app.MapGet("/oauth2/authorize", (HttpContext context) =>
        {
            var parameters = context.Request.Query.ToDictionary(p => p.Key, p => p.Value.ToString());
            if (!Allowed(parameters.GetValueOrDefault("redirect_uri")))
            {
                return Results.Text("redirect_uri is not a storefront address", statusCode: 400);
            }

            var prompt = parameters.GetValueOrDefault("prompt");
            if (context.Request.Cookies.TryGetValue(SessionCookie, out var session) &&
                Sessions.TryGetValue(session, out var email) && prompt != "login")
            {
                return IssueCode(email, parameters);
            }

            if (prompt == "none")
            {
                return Results.Redirect(QueryHelpers.AddQueryString(parameters["redirect_uri"],
                    new Dictionary<string, string?> { ["error"] = "login_required", ["state"] = parameters.GetValueOrDefault("state") }));
            }

            return EmailForm(parameters);
        });

        app.MapPost("/oauth2/authorize", async (HttpContext context) =>
        {
            var form = await context.Request.ReadFormAsync();
            var parameters = form.Where(p => p.Key != "email").ToDictionary(p => p.Key, p => p.Value.ToString());
            if (!Allowed(parameters.GetValueOrDefault("redirect_uri")))
            {
                return Results.Text("redirect_uri is not a storefront address", statusCode: 400);
            }

            // Any non-empty e-mail signs in, with no password or other credential asked, unlike a
            // real sign-in service. An address unknown to StoreData's logins is accepted as well,
            // since nothing here looks it up.
            var email = form["email"].ToString().Trim();
            if (email.Length == 0)
            {
                return EmailForm(parameters);
            }

            var session = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            Sessions[session] = email;
            context.Response.Cookies.Append(SessionCookie, session, new CookieOptions
            {
                HttpOnly = true, Secure = true, SameSite = SameSiteMode.None, Path = "/"
            });
            Log.Information("Sign-in stand-in: {Email} signed in", email);
            return IssueCode(email, parameters);
        });

        app.MapPost("/oauth2/token", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            // Only the authorization_code grant is served, and the answer carries no
            // refresh_token. A real B2C tenant can hand out refresh tokens for the offline_access
            // scope. Here the client must run authorize again once the hour-long tokens expire,
            // where prompt=none can reuse the session cookie.
            if (form["grant_type"] != "authorization_code")
            {
                return Results.BadRequest(new { error = "unsupported_grant_type" });
            }

            if (!Codes.TryRemove(form["code"].ToString(), out var code) ||
                code.Expires < DateTimeOffset.UtcNow ||
                code.Request.GetValueOrDefault("redirect_uri") != form["redirect_uri"] ||
                code.Request.GetValueOrDefault("client_id") != form["client_id"] ||
                code.Request.GetValueOrDefault("code_challenge") !=
                    Base64Url.EncodeToString(SHA256.HashData(Encoding.ASCII.GetBytes(form["code_verifier"].ToString()))))
            {
                return Results.BadRequest(new { error = "invalid_grant" });
            }

            var issuer = Issuer(request);
            var scope = code.Request.GetValueOrDefault("scope") ?? "openid";
            var nonce = code.Request.GetValueOrDefault("nonce");
            request.HttpContext.Response.Headers.CacheControl = "no-store";
            return Results.Json(new
            {
                access_token = CreateToken(issuer, "store-api", code.Email, nonce),
                id_token = CreateToken(issuer, code.Request["client_id"], code.Email, nonce),
                token_type = "Bearer",
                expires_in = (int)TokenLifetime.TotalSeconds,
                scope
            });
        });

        app.MapMethods("/oauth2/userinfo", new[] { "GET", "POST" }, (HttpRequest request) =>
        {
            var email = CallerEmail(request);
            return email == null
                ? Results.Unauthorized()
                : Results.Json(new { sub = Subject(email), emails = new[] { email } });
        });

        app.MapGet("/oauth2/logout", (HttpContext context, string? post_logout_redirect_uri, string? state) =>
        {
            if (context.Request.Cookies.TryGetValue(SessionCookie, out var session) && Sessions.TryRemove(session, out var email))
            {
                Log.Information("Sign-in stand-in: {Email} signed out", email);
            }
            context.Response.Cookies.Delete(SessionCookie, new CookieOptions { Secure = true, SameSite = SameSiteMode.None, Path = "/" });

            if (post_logout_redirect_uri == null)
            {
                return Results.Content("Signed out.");
            }
            if (!Allowed(post_logout_redirect_uri))
            {
                return Results.Text("post_logout_redirect_uri is not a storefront address", statusCode: 400);
            }
            return Results.Redirect(state == null
                ? post_logout_redirect_uri
                : QueryHelpers.AddQueryString(post_logout_redirect_uri, "state", state));
        });

        app.Lifetime.ApplicationStarted.Register(() =>
            Log.Information("Sign-in stand-in: the e-mail form signs in any e-mail address"));
    }

    /// <summary>The e-mail of the caller's bearer access token, or null when it is missing, forged or expired.</summary>
    public static string? CallerEmail(HttpRequest request)
    {
        var authorization = request.Headers.Authorization.ToString();
        if (!authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        var parts = authorization["Bearer ".Length..].Trim().Split('.');
        try
        {
            if (parts.Length != 3 || !CryptographicOperations.FixedTimeEquals(Sign(parts[0] + "." + parts[1]), Base64Url.DecodeFromChars(parts[2])))
            {
                return null;
            }

            using var payload = JsonDocument.Parse(Base64Url.DecodeFromChars(parts[1]));
            return payload.RootElement.GetProperty("exp").GetInt64() < DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                ? null
                : payload.RootElement.GetProperty("emails")[0].GetString();
        }
        catch (Exception e) when (e is FormatException or JsonException or KeyNotFoundException)
        {
            return null;
        }
    }

    private static string Issuer(HttpRequest request) => $"{request.Scheme}://{request.Host}/";

    private static string Subject(string email) =>
        new Guid(MD5.HashData(Encoding.UTF8.GetBytes(email.ToLowerInvariant()))).ToString();

    private static IResult IssueCode(string email, Dictionary<string, string> parameters)
    {
        var code = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        Codes[code] = new AuthorizationCode(email, parameters, DateTimeOffset.UtcNow.AddMinutes(5));
        return Results.Redirect(QueryHelpers.AddQueryString(parameters["redirect_uri"],
            new Dictionary<string, string?> { ["code"] = code, ["state"] = parameters.GetValueOrDefault("state") }));
    }

    private static IResult EmailForm(Dictionary<string, string> parameters)
    {
        var hidden = string.Concat(parameters.Where(p => p.Key != "prompt").Select(p =>
            $"<input type=\"hidden\" name=\"{WebUtility.HtmlEncode(p.Key)}\" value=\"{WebUtility.HtmlEncode(p.Value)}\">"));
        return Results.Content(
            "<!DOCTYPE html><html lang=\"en\"><head><meta charset=\"utf-8\"><title>Sign in</title></head>" +
            "<body style=\"font-family: sans-serif; margin: 3rem;\"><h1>Sign in</h1>" +
            "<form method=\"post\" action=\"/oauth2/authorize\">" + hidden +
            "<label>E-mail <input type=\"email\" name=\"email\" required autofocus></label> " +
            "<button type=\"submit\">Sign in</button></form></body></html>",
            "text/html");
    }

    private static string CreateToken(string issuer, string audience, string email, string? nonce)
    {
        var now = DateTimeOffset.UtcNow;
        var claims = new Dictionary<string, object>
        {
            ["sub"] = Subject(email),
            ["emails"] = new[] { email },
            ["iss"] = issuer,
            ["aud"] = audience,
            ["iat"] = now.ToUnixTimeSeconds(),
            ["exp"] = now.Add(TokenLifetime).ToUnixTimeSeconds()
        };
        if (nonce != null)
        {
            claims["nonce"] = nonce;
        }

        var unsigned = Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(new { alg = "HS256", typ = "JWT" })) + "." +
                       Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(claims));
        return unsigned + "." + Base64Url.EncodeToString(Sign(unsigned));
    }

    private static byte[] Sign(string unsigned) => HMACSHA256.HashData(SigningKey, Encoding.ASCII.GetBytes(unsigned));
}
