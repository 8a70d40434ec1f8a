/*
 * Finds the fitness site whose stored client id equals the consumer key and derives its
 * request-token address. It then builds and signs the OAuth parameter set, sends it in an
 * Authorization header, and parses the form-encoded reply into an OAuthToken. Escape
 * percent-encodes every name and value, both in the signature base string and in the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Cynovex;
using Cynovex.DataAccessLayer;
using MvvmCross.Platform;

namespace TwitterUtil
{
    /// <summary>
    /// OAuth 1.0a request tokens: a signed (HMAC-SHA1) POST to the request-token URL of the site
    /// whose client id is the consumer key (beside the site's TokenURL, ".../request_token").
    /// </summary>
    public class WebRequestBuilder : IWebRequestBuilder
    {
        /// <summary>
        /// The sign-in being made; set by the sign-in sheet before it asks for a token.
        /// </summary>
        public static OAuthRequestType RequestType { get; set; }

        public OAuthToken GetRequestToken(string consumerKey, string consumerSecret, string callbackAddy)
        {
            // First throws InvalidOperationException when no stored site has this client id.
            var site = Mvx.Resolve<IDBManagerService>().GetFitnessSites().First(s => s.ClientId == consumerKey);
            // Keeps the token URL up to its last slash, so ".../oauth/access_token" becomes
            // ".../oauth/request_token".
            string url = site.TokenURL.Substring(0, site.TokenURL.LastIndexOf('/')) + "/request_token";
            // The ordinal comparer keeps the parameters sorted by byte order of their names, which
            // is the order the OAuth signature base string needs.
            var oauth = new SortedDictionary<string, string>(StringComparer.Ordinal)
            {
                { "oauth_callback", callbackAddy },
                { "oauth_consumer_key", consumerKey },
                { "oauth_nonce", Guid.NewGuid().ToString("N") },
                { "oauth_signature_method", "HMAC-SHA1" },
                { "oauth_timestamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString() },
                { "oauth_version", "1.0" }
            };
            // The base string is the method, the encoded URL and the parameter list joined by '&'.
            // The parameters are encoded once as pairs and again as a whole, as OAuth 1.0a
            // prescribes.
            string baseString = "POST&" + Escape(url) + "&" + Escape(string.Join("&", oauth.Select(p => Escape(p.Key) + "=" + Escape(p.Value))));
            // The signing key is the escaped consumer secret followed by '&' and an empty token
            // secret, because no token exists yet at this step.
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Escape(consumerSecret) + "&")))
            {
                // The signature is added only after the base string is built, so it never signs
                // itself.
                oauth["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            }
            using (var client = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                // Each parameter is written as name="escaped value", and the parameters are
                // separated by commas after the "OAuth " prefix.
                request.Headers.TryAddWithoutValidation(TIConstants.AUTHORIZATION, "OAuth " + string.Join(",", oauth.Select(p => p.Key + "=\"" + Escape(p.Value) + "\"")));
                // .Result blocks the calling thread until the response arrives, and the body is
                // read the same way.
                var response = client.SendAsync(request).Result;
                string body = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    // Any non-success status throws, carrying the numeric code and the response
                    // body.
                    throw new HttpRequestException("request token: " + (int)response.StatusCode + " " + body);
                }
                // Splits "oauth_token=a&oauth_token_secret=b" into pairs. Pieces without exactly
                // one '=' are dropped, values are unescaped but names are not, and a repeated name
                // makes ToDictionary throw.
                var answer = body.Split('&').Select(p => p.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]));
                // A reply lacking either key throws KeyNotFoundException.
                return new OAuthToken { Token = answer["oauth_token"], TokenSecret = answer["oauth_token_secret"] };
            }
        }

        public OAuthToken GetRequestTokenforEndomondo(string consumerKey, string consumerSecret, string callbackAddy)
        {
            // Uses exactly the same signing and parsing as GetRequestToken.
            return GetRequestToken(consumerKey, consumerSecret, callbackAddy);
        }

        private static string Escape(string value)
        {
            // A null value becomes an empty string before escaping.
            return Uri.EscapeDataString(value ?? string.Empty);
        }
    }
}
