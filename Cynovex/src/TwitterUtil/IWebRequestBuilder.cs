namespace TwitterUtil
{
    /// <summary>
    /// OAuth 1.0a request tokens for the sites that sign in that way.
    /// </summary>
    public interface IWebRequestBuilder
    {
        OAuthToken GetRequestToken(string consumerKey, string consumerSecret, string callbackAddy);
        OAuthToken GetRequestTokenforEndomondo(string consumerKey, string consumerSecret, string callbackAddy);
    }
}
