// Stand-in for SpotifyAPI.Web.Auth: the authorization-code sign-in, completed by the in-memory
// service without a browser or a callback server.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using SpotifyAPI.Web.Enums;
using SpotifyAPI.Web.Models;

namespace SpotifyAPI.Web.Auth
{
    public static class AuthUtil
    {
        /// <summary>
        /// Opens url in the system's web browser; on Linux through xdg-open, as the library does
        /// (Mono cannot start a URL itself).
        /// </summary>
        public static void OpenBrowser(string url) =>
            Process.Start(Environment.OSVersion.Platform == PlatformID.Unix ? new ProcessStartInfo("xdg-open", url) : new ProcessStartInfo(url));
    }

    public class AuthorizationCode
    {
        public string Code { get; set; }
    }

    public class AuthorizationCodeAuth
    {
        bool listening;

        public AuthorizationCodeAuth(string clientId, string secretId, string redirectUri, string serverUri, Scope scope, string state)
        {
        }

        /// <summary>The control the sign-in page would show in; the stand-in signs in without it.</summary>
        public object Browser { get; set; }

        public event EventHandler<AuthorizationCode> AuthReceived;

        /// <summary>Starts listening for the sign-in's redirect.</summary>
        public void Start() => listening = true;

        public void Stop(int delay = 2000) => listening = false;

        /// <summary>The user signs in at once: the redirect brings a code, raised as AuthReceived while listening.</summary>
        public void OpenBrowser()
        {
            if (listening)
                AuthReceived?.Invoke(this, new AuthorizationCode { Code = SignIn.NewCode() });
        }

        /// <summary>A code from AuthReceived gives a token once; any other code gives null.</summary>
        public Task<Token> ExchangeCode(string code) => Task.FromResult(SignIn.Exchange(code));

        public Task<Token> RefreshToken(string refreshToken) =>
            Task.FromResult(string.IsNullOrEmpty(refreshToken) ? null : SignIn.NewToken(refreshToken));
    }

    /// <summary>
    /// The service's side of the sign-in. An access token carries its expiry (UTC ticks after the
    /// last '.'), so a token saved by an earlier run stays good until it expires.
    /// </summary>
    internal static class SignIn
    {
        const int Lifetime = 3600;
        static readonly HashSet<string> codes = new HashSet<string>();

        public static string NewCode()
        {
            lock (codes)
            {
                var code = Guid.NewGuid().ToString("N");
                codes.Add(code);
                return code;
            }
        }

        public static Token Exchange(string code)
        {
            lock (codes)
                return codes.Remove(code) ? NewToken(Guid.NewGuid().ToString("N")) : null;
        }

        public static Token NewToken(string refreshToken) => new Token
        {
            AccessToken = Guid.NewGuid().ToString("N") + "." + DateTime.UtcNow.AddSeconds(Lifetime).Ticks,
            TokenType = "Bearer",
            ExpiresIn = Lifetime,
            RefreshToken = refreshToken,
            CreateDate = DateTime.Now
        };

        /// <summary>The error the service answers for a missing, unknown or expired token; null for a good one.</summary>
        public static Error Check(string accessToken)
        {
            if (string.IsNullOrEmpty(accessToken))
                return new Error { Message = "No token provided" };
            if (!long.TryParse(accessToken.Substring(accessToken.LastIndexOf('.') + 1), out long expires))
                return new Error { Message = "Invalid access token" };
            if (expires <= DateTime.UtcNow.Ticks)
                return new Error { Message = "The access token expired" };
            return null;
        }
    }
}
