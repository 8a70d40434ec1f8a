namespace TwitterUtil
{
    /// <summary>
    /// OAuth state of the Twitter sign-in; "oob" makes the site show a PIN page.
    /// </summary>
    public static class TwitterStuff
    {
        public static string callbackAddy = "oob";
        public static OAuthToken TwitterRequestToken { get; set; }
    }
}
