/*
 * Client-side wrappers for the game server's HTTP API, together with the payload classes each call
 * expects back. ApiRequst is a lazily created singleton. Each coroutine sets a fixed path, packs
 * its arguments into a WWWForm for POST calls, and yields the matching NetworkController Get or
 * Post with the caller's ResponseData. The type argument of that ResponseData names one of the
 * payload classes below. Most authenticated calls send the same UserID, Secret and Certificate
 * fields. As iterator methods, none of them runs any code, not even building the form, until
 * started as a Unity coroutine or yielded from one.
 */
using System.Collections;
using UnityEngine;
using Common.Network;

namespace Common.Api
{
    public class ApiRequst
    {
        private static ApiRequst instance;
        
        public ApiRequst()
        {

        }

        /// <summary>
        /// Returns the shared instance, creating it on first use.
        /// </summary>
        public static ApiRequst GetInstance()
        {
            if (instance == null)
            {
                instance = new ApiRequst();
            }

            return instance;
        }

        /// <summary>
        /// Delegates entirely to NetworkController.CheckNet, with no path or form of its own.
        /// ResponseData&lt;object&gt; declares no payload class.
        /// </summary>
        public IEnumerator CheckNet(ResponseData<object> response)
        {
            yield return NetworkController.GetIntance().CheckNet(response);
        }

        /// <summary>
        /// Same as CheckNet, but delegates to the backup-host variant.
        /// </summary>
        public IEnumerator CheckNetByBackupHost(ResponseData<object> response)
        {
            yield return NetworkController.GetIntance().CheckNetByBackupHost(response);
        }

        /// <summary>
        /// GET with no parameters, typed as GetServerStatusData. The last argument, 5, is shared by
        /// every Get and Post here except the two purchase calls, which pass 10.
        /// </summary>
        public IEnumerator GetServerStatus(ResponseData<GetServerStatusData> response)
        {
            string path = "/server/status";

            yield return NetworkController.GetIntance().Get<GetServerStatusData>(path, response, 5);
        }

        /// <summary>
        /// GET typed as GetServerVersionData, which carries the shared Version field plus one field
        /// each for Android and iOS.
        /// </summary>
        public IEnumerator GetServerVersion(ResponseData<GetServerVersionData> response)
        {
            string path = "/server/version";

            yield return NetworkController.GetIntance().Get<GetServerVersionData>(path, response, 5);
        }

        /// <summary>
        /// GET typed as GetServerInfoData, which combines the status and version fields with a Date
        /// string.
        /// </summary>
        public IEnumerator GetServerInfo(ResponseData<GetServerInfoData> response)
        {
            string path = "/server/info";

            yield return NetworkController.GetIntance().Get<GetServerInfoData>(path, response, 5);
        }

        /// <summary>
        /// GET typed as GetTimeUnixData, whose single Unix field is an int.
        /// </summary>
        public IEnumerator GetTimeUnix(ResponseData<GetTimeUnixData> response)
        {
            string path = "/time/unix";

            yield return NetworkController.GetIntance().Get<GetTimeUnixData>(path, response, 5);
        }

        /// <summary>
        /// GET typed as GetAccountNewData, which holds a UserID and Secret, the two values every
        /// later POST except PostAccountLoginMail puts in its form.
        /// </summary>
        public IEnumerator GetAccountNew(ResponseData<GetAccountNewData> response)
        {
            string path = "/account/new";

            yield return NetworkController.GetIntance().Get<GetAccountNewData>(path, response, 5);
        }

        /// <summary>
        /// Posts only UserID and Secret, without a Certificate; no typed payload is declared.
        /// </summary>
        public IEnumerator PostAccountNewConfirm(string pUserId, string pSecret, ResponseData<object> response)
        {
            string path = "/account/new/confirm";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);

            yield return NetworkController.GetIntance().Post<object>(path, form, response, 5);
        }

        /// <summary>
        /// Posts UserID and Secret. The declared payload, PostAccountLoginData, includes the
        /// Certificate field that the calls below send.
        /// </summary>
        public IEnumerator PostAccountLogin(string pUserId, string pSecret, ResponseData<PostAccountLoginData> response)
        {
            string path = "/account/login";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);

            yield return NetworkController.GetIntance().Post<PostAccountLoginData>(path, form, response, 5);
        }

        /// <summary>
        /// Posts the full UserID, Secret and Certificate set; no typed payload is declared.
        /// </summary>
        public IEnumerator PostAccountCertificateCheck(string pUserId, string pSecret, 
            string pCertificate, ResponseData<object> response)
        {
            string path = "/account/certificate/check";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);

            yield return NetworkController.GetIntance().Post<object>(path, form, response, 5);
        }

        /// <summary>
        /// The payload repeats the status, version and Date fields of GetServerInfoData and adds
        /// PvPID.
        /// </summary>
        public IEnumerator PostAccountPvPCheck(string pUserId, string pSecret, 
            string pCertificate, ResponseData<PostAccountPvPCheckData> response)
        {
            string path = "/account/pvp/check";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);

            yield return NetworkController.GetIntance().Post<PostAccountPvPCheckData>(path, form, response, 5);
        }

        /// <summary>
        /// Adds Mail and Password to the credential set. The values are sent as given; no
        /// validation is called here.
        /// </summary>
        public IEnumerator PostAccountBindMail(string pUserId, string pSecret,
            string pCertificate, string pMail, string pPassword, ResponseData<object> response)
        {
            string path = "/account/bind/mail";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);
            form.AddField("Mail", pMail);
            form.AddField("Password", pPassword);

            yield return NetworkController.GetIntance().Post<object>(path, form, response, 5);
        }

        /// <summary>
        /// Needs only Mail and Password. The payload returns UserID, Secret and Certificate, the
        /// three values the other authenticated calls send.
        /// </summary>
        public IEnumerator PostAccountLoginMail(string pMail, string pPassword, ResponseData<PostAccountLoginMailData> response)
        {
            string path = "/account/login/mail";

            WWWForm form = new WWWForm();
            form.AddField("Mail", pMail);
            form.AddField("Password", pPassword);

            yield return NetworkController.GetIntance().Post<PostAccountLoginMailData>(path, form, response, 5);
        }

        /// <summary>
        /// Credential set only. The reply, PostBasicInfoData, carries the player's name, progress,
        /// currency and the AcceptTerms and IsNewUser flags.
        /// </summary>
        public IEnumerator PostBasicInfo(string pUserId, string pSecret, 
            string pCertificate, ResponseData<PostBasicInfoData> response)
        {
            string path = "/basic/info";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);

            yield return NetworkController.GetIntance().Post<PostBasicInfoData>(path, form, response, 5);
        }

        /// <summary>
        /// Credential set only. The reply lists elves as TypeID and Name pairs and includes an
        /// IsNewUser flag.
        /// </summary>
        public IEnumerator PostBasicElf(string pUserId, string pSecret,
            string pCertificate, ResponseData<PostBasicElfData> response)
        {
            string path = "/basic/elf";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);

            yield return NetworkController.GetIntance().Post<PostBasicElfData>(path, form, response, 5);
        }

        /// <summary>
        /// Credential set only, with no typed payload.
        /// </summary>
        public IEnumerator PostTermsAccept(string pUserId, string pSecret,
            string pCertificate, ResponseData<object> response)
        {
            string path = "/terms/accept";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);

            yield return NetworkController.GetIntance().Post<object>(path, form, response, 5);
        }

        /// <summary>
        /// Name goes in as given. The reply echoes a Name field in PostSetUserNameData.
        /// </summary>
        public IEnumerator PostSetUserName(string pUserId, string pSecret,
            string pCertificate, string pName, ResponseData<PostSetUserNameData> response)
        {
            string path = "/set/user/name";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);
            form.AddField("Name", pName);

            yield return NetworkController.GetIntance().Post<PostSetUserNameData>(path, form, response, 5);
        }

        /// <summary>
        /// SortType is sent as a string, with no typed payload.
        /// </summary>
        public IEnumerator PostSetElfSortType(string pUserId, string pSecret,
            string pCertificate, string pSortType, ResponseData<object> response)
        {
            string path = "/set/elf/sort/type";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);
            form.AddField("SortType", pSortType);

            yield return NetworkController.GetIntance().Post<object>(path, form, response, 5);
        }

        /// <summary>
        /// ElfTypeId goes through the WWWForm.AddField(string, int) overload. The reply echoes
        /// ElfTypeId and ElfName.
        /// </summary>
        public IEnumerator PostSetElfName(string pUserId, string pSecret,
            string pCertificate, int pElfTypeId, string pElfName, ResponseData<PostSetElfNameData> response)
        {
            string path = "/set/elf/name";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);
            form.AddField("ElfTypeId", pElfTypeId);
            form.AddField("ElfName", pElfName);

            yield return NetworkController.GetIntance().Post<PostSetElfNameData>(path, form, response, 5);
        }

        /// <summary>
        /// The reply gives a Gold value and an AllElfTypeId array.
        /// </summary>
        public IEnumerator PostBuyElfByGold(string pUserId, string pSecret,
            string pCertificate, int pElfTypeId, ResponseData<PostBuyElfByGoldData> response)
        {
            string path = "/buy/elf/by/gold";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);
            form.AddField("ElfTypeId", pElfTypeId);

            yield return NetworkController.GetIntance().Post<PostBuyElfByGoldData>(path, form, response, 5);
        }

        /// <summary>
        /// Same form as PostBuyElfByGold, but the reply carries Diamond instead of Gold.
        /// </summary>
        public IEnumerator PostBuyElfByDiamond(string pUserId, string pSecret,
            string pCertificate, int pElfTypeId, ResponseData<PostBuyElfByDiamondData> response)
        {
            string path = "/buy/elf/by/diamond";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);
            form.AddField("ElfTypeId", pElfTypeId);

            yield return NetworkController.GetIntance().Post<PostBuyElfByDiamondData>(path, form, response, 5);
        }

        /// <summary>
        /// One of the two calls passing 10 instead of 5 as the last argument. Detail is forwarded
        /// as a single string.
        /// </summary>
        public IEnumerator PostBuyDiamond(string pUserId, string pSecret,
            string pCertificate, string pDetail, ResponseData<PostBuyDiamondData> response)
        {
            string path = "/buy/diamond";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);
            form.AddField("Detail", pDetail);

            yield return NetworkController.GetIntance().Post<PostBuyDiamondData>(path, form, response, 10);
        }

        /// <summary>
        /// Same form and last argument as PostBuyDiamond. The reply adds an AllElfTypeId array to
        /// Diamond.
        /// </summary>
        public IEnumerator PostBuyGift(string pUserId, string pSecret,
            string pCertificate, string pDetail, ResponseData<PostBuyGiftData> response)
        {
            string path = "/buy/gift";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);
            form.AddField("Detail", pDetail);

            yield return NetworkController.GetIntance().Post<PostBuyGiftData>(path, form, response, 10);
        }

        /// <summary>
        /// Callers pass the chapter before the stage; both are sent as int fields named Chapter and
        /// Stage.
        /// </summary>
        public IEnumerator PostStagePass(string pUserId, string pSecret,
            string pCertificate, int pChapter, int pStage, ResponseData<PostStagePassData> response)
        {
            string path = "/stage/pass";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);
            form.AddField("Stage", pStage);
            form.AddField("Chapter", pChapter);

            yield return NetworkController.GetIntance().Post<PostStagePassData>(path, form, response, 5);
        }

        /// <summary>
        /// BattleMode is a string and OpponentElo an int; no typed payload is declared.
        /// </summary>
        public IEnumerator PostPvPBattleStart(string pUserId, string pSecret,
            string pCertificate, string pBattleMode, int pOpponentElo, ResponseData<object> response)
        {
            string path = "/pvp/battle/start";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);
            form.AddField("BattleMode", pBattleMode);
            form.AddField("OpponentElo", pOpponentElo);

            yield return NetworkController.GetIntance().Post<object>(path, form, response, 5);
        }

        /// <summary>
        /// Sends BattleMode again together with a BattleState string. The reply holds Gold, Level,
        /// Score, ScoreOffset, Reward and RewardTimes.
        /// </summary>
        public IEnumerator PostPvPBattleEnd(string pUserId, string pSecret,
            string pCertificate, string pBattleMode, string pBattleState, 
            ResponseData<PostPvPBattleEndData> response)
        {
            string path = "/pvp/battle/end";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);
            form.AddField("BattleMode", pBattleMode);
            form.AddField("BattleState", pBattleState);

            yield return NetworkController.GetIntance().Post<PostPvPBattleEndData>(path, form, response, 5);
        }

        /// <summary>
        /// Credential set only. The reply gives the caller's SelfMID and an array of FriendApiData.
        /// </summary>
        public IEnumerator PostFriendList(string pUserId, string pSecret,
            string pCertificate, ResponseData<PostFriendListData> response)
        {
            string path = "/friend/list";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);

            yield return NetworkController.GetIntance().Post<PostFriendListData>(path, form, response, 5);
        }

        /// <summary>
        /// Friends are added by Mail. The reply gives SelfMID and the new friend as FriendApiData.
        /// </summary>
        public IEnumerator PostFriendAdd(string pUserId, string pSecret,
            string pCertificate, string pMail, ResponseData<PostFriendAddData> response)
        {
            string path = "/friend/add";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);
            form.AddField("Mail", pMail);

            yield return NetworkController.GetIntance().Post<PostFriendAddData>(path, form, response, 5);
        }

        /// <summary>
        /// Friends are removed by MID, the same identifier carried in FriendApiData.MID. The reply
        /// echoes it as RemovedMID.
        /// </summary>
        public IEnumerator PostFriendRemove(string pUserId, string pSecret,
            string pCertificate, string pMid, ResponseData<PostFriendRemoveData> response)
        {
            string path = "/friend/remove";

            WWWForm form = new WWWForm();
            form.AddField("UserID", pUserId);
            form.AddField("Secret", pSecret);
            form.AddField("Certificate", pCertificate);
            form.AddField("MID", pMid);

            yield return NetworkController.GetIntance().Post<PostFriendRemoveData>(path, form, response, 5);
        }
    }

    /// <summary>
    /// Payload classes are marked Serializable and expose public fields. Each one is the shape
    /// named by the ResponseData type argument of a call above.
    /// </summary>
    [System.Serializable]
    public class GetAccountNewData
    {
        public string UserID;
        public string Secret;
    }

    /// <summary>
    /// Shared by GetServerInfo; PostAccountPvPCheckData repeats these fields.
    /// </summary>
    [System.Serializable]
    public class GetServerInfoData
    {
        public string Status;
        public string Version;
        public string AndroidVersion;
        public string IOSVersion;
        public string Date;
    }

    [System.Serializable]
    public class GetServerStatusData
    {
        public string Status;
    }

    [System.Serializable]
    public class GetServerVersionData
    {
        public string Version;
        public string AndroidVersion;
        public string IOSVersion;
    }

    [System.Serializable]
    public class GetTimeUnixData
    {
        public int Unix;
    }

    /// <summary>
    /// Login reply. Certificate is the value the later POST forms send.
    /// </summary>
    [System.Serializable]
    public class PostAccountLoginData
    {
        public string Mail;
        public string Certificate;
    }

    [System.Serializable]
    public class PostAccountLoginMailData
    {
        public string Mail;
        public string UserID;
        public string Secret;
        public string Certificate;
    }

    [System.Serializable]
    public class PostAccountPvPCheckData
    {
        public string PvPID;
        public string Status;
        public string Version;
        public string AndroidVersion;
        public string IOSVersion;
        public string Date;
    }

    /// <summary>
    /// AllElfData is an array of ElfApiData, one per elf.
    /// </summary>
    [System.Serializable]
    public class PostBasicElfData
    {
        public ElfApiData[] AllElfData;
        public bool IsNewUser;
    }

    [System.Serializable]
    public class ElfApiData
    {
        public int TypeID;
        public string Name;
    }

    /// <summary>
    /// Reply of PostBasicInfo; Chapter and Stage match the fields PostStagePass sends.
    /// </summary>
    [System.Serializable]
    public class PostBasicInfoData
    {
        public string Name;
        public int Level;
        public int Score;
        public int MaxLevel;
        public int MaxScore;
        public int Gold;
        public int Diamond;
        public int Chapter;
        public int Stage;
        public int LastBattleOpponentElo;
        public bool AcceptTerms;
        public bool IsNewUser;
    }

    [System.Serializable]
    public class PostBuyDiamondData
    {
        public int Diamond;
    }

    [System.Serializable]
    public class PostBuyElfByDiamondData
    {
        public int Diamond;
        public int[] AllElfTypeId;
    }

    [System.Serializable]
    public class PostBuyElfByGoldData
    {
        public int Gold;
        public int[] AllElfTypeId;
    }

    [System.Serializable]
    public class PostBuyGiftData
    {
        public int Diamond;
        public int[] AllElfTypeId;
    }

    [System.Serializable]
    public class PostFriendAddData
    {
        public string SelfMID;
        public FriendApiData NewFriend;
    }

    [System.Serializable]
    public class PostFriendListData
    {
        public string SelfMID;
        public FriendApiData[] FriendList;
    }

    /// <summary>
    /// One friend entry, used both in PostFriendListData and as NewFriend in PostFriendAddData.
    /// </summary>
    [System.Serializable]
    public class FriendApiData
    {
        public string MID;
        public string Name;
        public int Level;
        public int Score;
    }

    [System.Serializable]
    public class PostFriendRemoveData
    {
        public string SelfMID;
        public string RemovedMID;
    }

    [System.Serializable]
    public class PostPvPBattleEndData
    {
        public int Gold;
        public int Level;
        public int Score;
        public int ScoreOffset;
        public int Reward;
        public int RewardTimes;
    }

    [System.Serializable]
    public class PostSetElfNameData
    {
        public int ElfTypeId;
        public string ElfName;
    }

    [System.Serializable]
    public class PostSetUserNameData
    {
        public string Name;
    }

    [System.Serializable]
    public class PostStagePassData
    {
        public int Chapter;
        public int Stage;
        public int Gold;
        public int Reward;
    }
}
