namespace Common.Network
{
    /// <summary>
    /// Client-side errors are negative, so they never collide with the positive ApiStatus codes.
    /// </summary>
    public enum NetworkErrorStatus
    {
        NetWorkError = -1,      // 網路沒有連線
        DataFormatNoMatch = -2, // Server => Client 的資料格式不一致
        GooglePlayIAPFailed = -3, // Android GooglePlay 內購付款失敗
        AppleStoreIAPFailed = -4, // iOS AppleStore 內購付款失敗
        IAPFailed = -5
    }
}
