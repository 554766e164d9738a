namespace Common.Api
{
    /// <summary>
    /// One game account's user ID and secret; both are empty until set.
    /// </summary>
    [System.Serializable]
    public class AccountIdentifier
    {
        public string userID = string.Empty;
        public string secret = string.Empty;
    }
}
