namespace Common.Api
{
    /// <summary>
    /// APIs 回傳的狀態碼
    /// </summary>
    public enum ApiStatus
    {
        /// <summary>
        /// The server sends these codes as numbers. 1xx are non-error outcomes, 2xx are request or
        /// account problems, and 3xx are server faults. The values are fixed by the server, so they
        /// must never be renumbered. Code 205 is not defined in this enum.
        /// </summary>
        OK = 100,
        Maintain = 101,                 // 伺服器維護
        StageAlreadyPass = 102,         // 已通過關卡，不可傳送新的關卡資料
        YouDontHaveFriend = 103,        // 你沒有好友
        YouDontHaveBindMail = 104,      // 你沒有綁定帳號

        BadRequest = 200,               // 用戶端的輸入的資料有問題
        SignInAccountNotFound = 201,    // 帳號 (暱稱) 未註冊
        InvalidAccountAndPassword = 202,// 帳號或密碼輸入不正確
        MailAlreadySignUp = 203,        // 信箱地址已經被註冊過
        AccountHasBindMail = 204,       // 此帳號已經被連結過
        SignInOnOtherDevice = 206,      // 已在其他裝置登入
        SignInTooFrequently = 207,      // 登入過於頻繁 (server side 在半小時內有登入 3 次以上)
        CertificateExpired = 208,       // API 呼叫時 token 到期
        SuspendedAccount = 209,         // 帳號被檢舉，已經被暫停登入
        GoldNotEnough = 210,            // 金幣不足
        DiamondNotEnough = 211,         // 鑽石不足
        SystemBusy = 212,               // 系統繁忙，請稍後再嘗試
        MailNotFound = 213,             // 找不到信件
        FriendAlreadyAdd = 214,         // 好友早已經添加
        ReachMaximumFriendNumber = 215, // 已經達到最大的好友數量
        AccountIsNotYourFriend = 216,   // 對方不是你的好友

        SystemError = 300,              // 伺服器出現非預期的錯誤 (需要通報研發人員去修復 Back End 系統的問題)
        AddFriendDataNotFound = 301,    // 無法找到添加好友資訊
    }
}
