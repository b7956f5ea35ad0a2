namespace RelayOutput
{
    /// <summary>
    /// Query parts appended to the identity login page's address; each carries its own query
    /// syntax, as SOLVOFENLoginForm and AccountForm join them with no separator.
    /// </summary>
    public static class Constants
    {
        public const string ObsaDexRelayAPIKey = "?apiKey=YOUR_API_KEY";

        public static string ObsaDexSnagitProductKey
        {
            get { return "&productKey=" + SnagitProductKey.ProductKey; }
        }
    }
}
