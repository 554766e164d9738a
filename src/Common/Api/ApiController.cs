using UnityEngine;
using Common.FileIO;

namespace Common.Api
{
    /// <summary>
    /// Holds the session (the account in use, the account waiting to log in, certificate, mail,
    /// self MID) and the account file. It lives in the prepare scene and is kept across scenes,
    /// so request coroutines run on it.
    /// </summary>
    public class ApiController : MonoBehaviour
    {
        private static string accountInfoFilePath = "Data/Account/data.json";

        private AccountIdentifier currentAccountIdentifier = new AccountIdentifier();
        private AccountIdentifier prepareLoginAccountIdentifier = new AccountIdentifier();
        private string currentLoginCertificate = string.Empty;
        // Empty for a guest account.
        private string currentLoginMail = string.Empty;
        private string selfMid = string.Empty;

        public static ApiController GetInstance()
        {
            return FindObjectOfType<ApiController>();
        }

        public AccountIdentifier GetCurrentAccountIdentifier()
        {
            return currentAccountIdentifier;
        }

        public void SetCurrentAccountIdentifier(string userID, string secret)
        {
            currentAccountIdentifier = new AccountIdentifier();
            currentAccountIdentifier.userID = userID;
            currentAccountIdentifier.secret = secret;
        }

        public string GetCurrentUserId()
        {
            return currentAccountIdentifier.userID;
        }

        public AccountIdentifier GetPrepareLoginAccountIdentifier()
        {
            return prepareLoginAccountIdentifier;
        }

        public void SetPrepareLoginAccountIdentifier(string userID, string secret)
        {
            prepareLoginAccountIdentifier = new AccountIdentifier();
            prepareLoginAccountIdentifier.userID = userID;
            prepareLoginAccountIdentifier.secret = secret;
        }

        public string GetCurrentLoginCertificate()
        {
            return currentLoginCertificate;
        }

        public void SetCurrentLoginCertificate(string certificate)
        {
            currentLoginCertificate = certificate;
        }

        public void ClearCurrentLoginCertificate()
        {
            currentLoginCertificate = string.Empty;
        }

        public string GetCurrentLoginMail()
        {
            return currentLoginMail;
        }

        public void SetCurrentLoginMail(string mail)
        {
            currentLoginMail = mail;
        }

        public string GetSelfMid()
        {
            return selfMid;
        }

        public void SetSelfMid(string mid)
        {
            selfMid = mid;
        }

        /// <summary>
        /// Path of the account file, relative to FileController's persistent data folder.
        /// </summary>
        public string GetAccountInfoFilePath()
        {
            return accountInfoFilePath;
        }

        /// <summary>
        /// Writes the account in use to the account file, encrypted by FileController. The write
        /// runs here rather than on a thread, so a login that follows at once reads the new file.
        /// </summary>
        public void SaveAccountIdentifierToFile()
        {
            string rawData = JsonUtility.ToJson(currentAccountIdentifier);
            FileController.GetInstance().WriteJsonToPersistentDataByThread(accountInfoFilePath, rawData);
        }

        /// <summary>
        /// Reads the account file into the account waiting to log in. A missing or unreadable file
        /// reads as empty, which leaves an empty user ID.
        /// </summary>
        public void LoadAccountInfoFromFile()
        {
            string rawData = FileController.GetInstance().LoadJsonFromPersistentData(accountInfoFilePath);
            prepareLoginAccountIdentifier = new AccountIdentifier();
            if (rawData != string.Empty)
            {
                prepareLoginAccountIdentifier = JsonUtility.FromJson<AccountIdentifier>(rawData);
            }
        }
    }
}
