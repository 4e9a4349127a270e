// Stand-in for the CoreTweet library, which can't be had here: the OAuth 1.0a calls the program makes (HMAC-SHA1, PIN based),
// sent to https://api.twitter.com or to the address in the environment variable TWITTER_API_URL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CoreTweet
{
    public class Tokens
    {
        public string ConsumerKey { get; set; }
        public string ConsumerSecret { get; set; }
        public string AccessToken { get; set; }
        public string AccessTokenSecret { get; set; }
        public string ScreenName { get; set; }

        /// <summary>
        /// CoreTweet's own Tokens.Create also takes an optional user ID and screen name; this stub
        /// accepts only the four credentials.
        /// </summary>
        public static Tokens Create(string consumerKey, string consumerSecret, string accessToken, string accessSecret)
        {
            return new Tokens { ConsumerKey = consumerKey, ConsumerSecret = consumerSecret, AccessToken = accessToken, AccessTokenSecret = accessSecret };
        }
    }

    public static class OAuth
    {
        public class OAuthSession
        {
            public string ConsumerKey { get; set; }
            public string ConsumerSecret { get; set; }
            public string RequestToken { get; set; }
            public string RequestTokenSecret { get; set; }

            public Uri AuthorizeUri
            {
                get { return new Uri(ApiUrl + "/oauth/authorize?oauth_token=" + Uri.EscapeDataString(RequestToken)); }
            }
        }

        static string ApiUrl
        {
            get { return (Environment.GetEnvironmentVariable("TWITTER_API_URL") ?? "https://api.twitter.com").TrimEnd('/'); }
        }

        public static async Task<OAuthSession> AuthorizeAsync(string consumerKey, string consumerSecret)
        {
            var answer = await PostAsync("/oauth/request_token", consumerKey, consumerSecret, "",
                new Dictionary<string, string> { ["oauth_callback"] = "oob" }, CancellationToken.None);
            return new OAuthSession
            {
                ConsumerKey = consumerKey,
                ConsumerSecret = consumerSecret,
                RequestToken = answer["oauth_token"],
                RequestTokenSecret = answer["oauth_token_secret"]
            };
        }

        public static async Task<Tokens> GetTokensAsync(OAuthSession session, string oauthVerifier, CancellationToken cancellationToken = default)
        {
            var answer = await PostAsync("/oauth/access_token", session.ConsumerKey, session.ConsumerSecret, session.RequestTokenSecret,
                new Dictionary<string, string> { ["oauth_token"] = session.RequestToken, ["oauth_verifier"] = oauthVerifier }, cancellationToken);
            var tokens = Tokens.Create(session.ConsumerKey, session.ConsumerSecret, answer["oauth_token"], answer["oauth_token_secret"]);
            // CoreTweet's own GetTokensAsync also reads user_id into the token's UserId; this stub
            // copies only screen_name, or null when it is absent.
            tokens.ScreenName = answer.TryGetValue("screen_name", out var name) ? name : null;
            return tokens;
        }

        static async Task<Dictionary<string, string>> PostAsync(string path, string consumerKey, string consumerSecret, string tokenSecret,
            Dictionary<string, string> parameters, CancellationToken cancellationToken)
        {
            var url = ApiUrl + path;
            parameters["oauth_consumer_key"] = consumerKey;
            parameters["oauth_nonce"] = Guid.NewGuid().ToString("N");
            parameters["oauth_signature_method"] = "HMAC-SHA1";
            parameters["oauth_timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            parameters["oauth_version"] = "1.0";

            var sorted = parameters.Select(x => Escape(x.Key) + "=" + Escape(x.Value)).OrderBy(x => x, StringComparer.Ordinal);
            var baseString = "POST&" + Escape(url) + "&" + Escape(string.Join("&", sorted));
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Escape(consumerSecret) + "&" + Escape(tokenSecret))))
            {
                parameters["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            }

            using (var client = new HttpClient())
            using (var request = new HttpRequestMessage(HttpMethod.Post, url))
            {
                request.Headers.TryAddWithoutValidation("Authorization",
                    "OAuth " + string.Join(", ", parameters.Select(x => Escape(x.Key) + "=\"" + Escape(x.Value) + "\"")));
                using (var response = await client.SendAsync(request, cancellationToken))
                {
                    var body = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase}: {body}");
                    }
                    return body.Split('&').Select(x => x.Split(new[] { '=' }, 2))
                               .ToDictionary(x => Uri.UnescapeDataString(x[0]), x => x.Length > 1 ? Uri.UnescapeDataString(x[1]) : "");
                }
            }
        }

        static string Escape(string value)
        {
            return Uri.EscapeDataString(value ?? "");
        }
    }
}
