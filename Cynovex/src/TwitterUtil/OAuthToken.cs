namespace TwitterUtil
{
    /// <summary>
    /// An OAuth 1.0a token and its secret.
    /// </summary>
    public class OAuthToken
    {
        public string Token { get; set; }
        public string TokenSecret { get; set; }
    }
}
