namespace TwitterUtil
{
    /// <summary>
    /// OAuth state of the Endomondo sign-in. The consumer key and secret are the app's
    /// registration with the site; none is configured here.
    /// </summary>
    public static class EndomondoDetails
    {
        public static string consumerKey = "";
        public static string consumerSecret = "";
        public static string callbackAddy = "oob";
        public static OAuthToken EndomondoRequestToken { get; set; }
    }
}
