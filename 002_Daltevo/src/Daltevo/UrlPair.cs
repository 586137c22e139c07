namespace Daltevo
{
    /// <summary>
    /// A URL split at its first '?'.
    /// </summary>
    public class UrlPair
    {
        public string Url { get; set; }

        public string QueryString { get; set; }
    }
}
