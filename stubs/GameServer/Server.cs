// Stand-in for the game's server: answers every request of src/Common/Api/GetAccountNew.cs (ApiRequst) on
// 127.0.0.1 with {"Status":n,"Data":{...}}, keeping the accounts in memory. Status codes are those of
// src/Common/Api/ApiStatus.cs; the rules are the client's own where it has them (cited below).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;

namespace GameServer
{
    public class Server
    {
        /// <summary>When false (the default), /buy/diamond and /buy/gift answer unpaid (BadRequest). Only a test sets it.</summary>
        public bool AcceptReceipts;

        public string Version = "1.0.1.0";       // Base/Config.Version, which LoginScene/MainController.cs and both BattleButton.cs accept; Program may set another
        public const int StartGold = 1000, StartDiamond = 100;

        // Base/Config.cs
        static readonly int[] BasicElfId = { 1, 5, 8, 12, 17, 18, 20, 25, 30, 61, 63, 78 };
        static readonly int[] LowPriceElfId = { 9, 11, 27, 37, 38, 43, 45, 49, 52, 53, 54, 55 };
        static readonly int[] MidPriceElfId = { 3, 10, 14, 15, 19, 39, 42, 46, 47, 48, 58, 60, 66, 73, 74 };
        static readonly int[] HighPriceElfId = { 2, 4, 6, 7, 13, 16, 21, 22, 23, 24, 26, 28, 29, 31, 32, 33, 34, 35, 36, 40, 41, 44, 50, 51, 56, 59, 62, 64, 65, 67, 68, 69, 70, 71, 72, 75, 76, 77, 79, 80 };
        static readonly int[] ThreePigElfId = { 57, 81, 82 };
        const int MaxFriendNumber = 50;
        // Common/Story/StoryDataController.cs: chapter 0 has stages 0..6; Common/Stage/StageDataController.cs: each gives goldReward 100.
        static readonly int[] StagesPerChapter = { 7 };
        const int StageGoldReward = 100;
        // StartScene/ShopMenu/DataController.cs: MakeDiamondGoodsData packs and the pig gift (PurchaseThreePigGift).
        const string DiamondPackPattern = @"diamond(100|550|2500)(?!\d)";
        const int GiftDiamond = 888;
        // Common/Level/LevelDataController.cs: 8 win rewards a day at every level.
        const int DailyRewardTimes = 8;

        static readonly HashSet<string> CredPaths = new HashSet<string> {
            "/account/certificate/check", "/account/pvp/check", "/account/bind/mail", "/basic/info", "/basic/elf",
            "/terms/accept", "/set/user/name", "/set/elf/sort/type", "/set/elf/name", "/buy/elf/by/gold",
            "/buy/elf/by/diamond", "/buy/diamond", "/buy/gift", "/stage/pass", "/pvp/battle/start", "/pvp/battle/end",
            "/friend/list", "/friend/add", "/friend/remove" };

        readonly object gate = new object();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly HashSet<string> usedReceipts = new HashSet<string>();
        int lastId = 100000;
        HttpListener listener;

        public Server() { }

        public void Start(int port)
        {
            var l = new HttpListener();
            l.Prefixes.Add("http://127.0.0.1:" + port + "/");
            l.Start();
            listener = l;
            new Thread(() => Loop(l)) { IsBackground = true, Name = "GameServer" }.Start();
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l != null) l.Close();
        }

        /// <summary>The account with this UserID, mail or MID (the live object; null if none).</summary>
        public Account FindAccount(string userIdOrMail)
        {
            if (string.IsNullOrEmpty(userIdOrMail)) return null;
            lock (gate) return accounts.Values.FirstOrDefault(a => a.UserID == userIdOrMail || a.MID == userIdOrMail || SameMail(a, userIdOrMail));
        }

        void Loop(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = l.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(c));
            }
        }

        void Serve(HttpListenerContext c)
        {
            try
            {
                var form = ReadForm(c.Request);
                object data;
                int status;
                lock (gate) status = Handle(c.Request.Url.AbsolutePath, form, out data);
                string text = "OK";
                c.Response.ContentType = "text/plain";
                if (status != 0)   // 0: not an API path (e.g. a connectivity check): a plain 200
                {
                    c.Response.ContentType = "application/json; charset=utf-8";
                    text = JsonConvert.SerializeObject(new { Status = status, Data = data ?? new object() });
                }
                var body = Encoding.UTF8.GetBytes(text);
                c.Response.ContentLength64 = body.Length;
                c.Response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try { c.Response.StatusCode = 500; } catch { }
            }
            finally { try { c.Response.Close(); } catch { } }
        }

        static Dictionary<string, string> ReadForm(HttpListenerRequest r)
        {
            var f = new Dictionary<string, string>();
            string body;
            using (var s = new StreamReader(r.InputStream, Encoding.UTF8)) body = s.ReadToEnd();
            foreach (var pair in body.Split('&'))
            {
                if (pair == "") continue;
                int i = pair.IndexOf('=');
                f[Decode(i < 0 ? pair : pair.Substring(0, i))] = i < 0 ? "" : Decode(pair.Substring(i + 1));
            }
            return f;
        }

        static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));
        static string F(Dictionary<string, string> f, string key) => f.TryGetValue(key, out var v) ? v : "";
        static bool I(Dictionary<string, string> f, string key, out int v) => int.TryParse(F(f, key), out v);
        static string NewKey() => Guid.NewGuid().ToString("N");
        static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
        static bool SameMail(Account a, string mail) => a.Mail != "" && string.Equals(a.Mail, mail, StringComparison.OrdinalIgnoreCase);
        Account ByMail(string mail) => mail == "" ? null : accounts.Values.FirstOrDefault(a => SameMail(a, mail));
        Account ByMid(string mid) => accounts.Values.FirstOrDefault(a => a.MID == mid);
        static object Friend(Account a) => new { a.MID, a.Name, a.Level, a.Score };

        /// <summary>The status and Data of one request; 0 when the path is not one of the API's.</summary>
        int Handle(string path, Dictionary<string, string> f, out object data)
        {
            data = null;
            Account me;
            switch (path)
            {
                case "/server/status":
                    data = new { Status = "OK" };
                    return 100;
                case "/server/version":
                    data = new { Version, AndroidVersion = Version, IOSVersion = Version };
                    return 100;
                case "/server/info":
                    data = new { Status = "OK", Version, AndroidVersion = Version, IOSVersion = Version, Date = Now() };
                    return 100;
                case "/time/unix":
                    data = new { Unix = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
                    return 100;
                case "/account/new":
                    lastId++;
                    // UUIDs, as StartScene/SettingMenu/MainController.cs abbreviates them; the king is not owned (DatacacheController.GetPlayElfDataList adds it).
                    me = new Account { UserID = Guid.NewGuid().ToString(), Secret = NewKey(), MID = "M" + lastId, Gold = StartGold, Diamond = StartDiamond };
                    foreach (var id in BasicElfId) me.Elves[id] = "";
                    accounts[me.UserID] = me;
                    data = new { me.UserID, me.Secret };
                    return 100;
                case "/account/new/confirm":
                    if (!accounts.TryGetValue(F(f, "UserID"), out me) || me.Secret != F(f, "Secret")) return 202;
                    me.Confirmed = true;
                    return 100;
                case "/account/login":
                    if (!accounts.TryGetValue(F(f, "UserID"), out me) || !me.Confirmed || me.Secret != F(f, "Secret")) return 202;
                    Login(me);
                    data = new { me.Mail, me.Certificate };
                    return 100;
                case "/account/login/mail":
                    me = ByMail(F(f, "Mail"));
                    if (me == null) return 201;
                    if (me.Password != F(f, "Password")) return 202;
                    Login(me);
                    data = new { me.Mail, me.UserID, me.Secret, me.Certificate };
                    return 100;
            }
            if (!CredPaths.Contains(path)) return 0;

            if (!accounts.TryGetValue(F(f, "UserID"), out me) || !me.Confirmed || me.Secret != F(f, "Secret")) return 202;
            string cert = F(f, "Certificate");
            if (me.Certificate == "" || me.Certificate != cert) return me.OldCertificates.Contains(cert) ? 206 : 208;

            int t;
            switch (path)
            {
                case "/account/certificate/check":
                    return 100;
                case "/account/pvp/check":
                    me.PvPID = NewKey();
                    data = new { me.PvPID, Status = "OK", Version, AndroidVersion = Version, IOSVersion = Version, Date = Now() };
                    return 100;
                case "/account/bind/mail":
                    string mail = F(f, "Mail"), password = F(f, "Password");
                    if (mail == "" || password == "") return 200;
                    if (me.Mail != "") return 204;
                    if (ByMail(mail) != null) return 203;
                    me.Mail = mail;
                    me.Password = password;
                    return 100;
                case "/basic/info":
                    data = new { me.Name, me.Level, me.Score, me.MaxLevel, me.MaxScore, me.Gold, me.Diamond, me.Chapter, me.Stage,
                        me.LastBattleOpponentElo, me.AcceptTerms, IsNewUser = me.Name == "" };
                    return 100;
                case "/basic/elf":
                    data = new { AllElfData = me.Elves.Select(e => new { TypeID = e.Key, Name = e.Value }).ToArray(), IsNewUser = me.Name == "" };
                    return 100;
                case "/terms/accept":
                    me.AcceptTerms = true;
                    return 100;
                case "/set/user/name":
                    if (F(f, "Name") == "") return 200;
                    me.Name = F(f, "Name");
                    data = new { me.Name };
                    return 100;
                case "/set/elf/sort/type":
                    me.ElfSortType = F(f, "SortType");
                    return 100;
                case "/set/elf/name":
                    if (!I(f, "ElfTypeId", out t) || !me.Elves.ContainsKey(t)) return 200;
                    me.Elves[t] = F(f, "ElfName");
                    data = new { ElfTypeId = t, ElfName = me.Elves[t] };
                    return 100;
                case "/buy/elf/by/gold":
                case "/buy/elf/by/diamond":
                {
                    // Same order of checks as ShopMenu/DataController.PurchaseElfByGold/ByDiamond.
                    bool byGold = path == "/buy/elf/by/gold";
                    if (!I(f, "ElfTypeId", out t)) return 200;
                    int price = Price(t, byGold);
                    if (price == 0) return 200;
                    if ((byGold ? me.Gold : me.Diamond) < price) return byGold ? 210 : 211;
                    if (me.Elves.ContainsKey(t)) return 200;
                    if (byGold) me.Gold -= price; else me.Diamond -= price;
                    me.Elves[t] = "";
                    var ids = me.Elves.Keys.ToArray();
                    data = byGold ? (object)new { me.Gold, AllElfTypeId = ids } : new { me.Diamond, AllElfTypeId = ids };
                    return 100;
                }
                case "/buy/diamond":
                case "/buy/gift":
                {
                    // The store receipt (Detail) is checked: unpaid unless a test set AcceptReceipts; a receipt counts once.
                    string receipt = F(f, "Detail");
                    if (!AcceptReceipts || receipt == "" || usedReceipts.Contains(receipt)) return 200;
                    if (path == "/buy/diamond")
                    {
                        var pack = Regex.Match(receipt, DiamondPackPattern);   // the pack named by the receipt's product id
                        if (!pack.Success) return 200;
                        usedReceipts.Add(receipt);
                        me.Diamond += int.Parse(pack.Groups[1].Value);
                        data = new { me.Diamond };
                        return 100;
                    }
                    if (ThreePigElfId.Any(me.Elves.ContainsKey)) return 200;   // MakeGiftGoodsData: only while no pig is owned
                    usedReceipts.Add(receipt);
                    me.Diamond += GiftDiamond;
                    foreach (var id in ThreePigElfId) me.Elves[id] = "";
                    data = new { me.Diamond, AllElfTypeId = me.Elves.Keys.ToArray() };
                    return 100;
                }
                case "/stage/pass":
                {
                    // ChessBattleScene/DataController.PassStage: only the furthest stage reached moves progress on.
                    if (!I(f, "Chapter", out int c) || !I(f, "Stage", out int s) || c < 0 || s < 0) return 200;
                    if (c < me.Chapter || c == me.Chapter && s < me.Stage) return 102;
                    if (c != me.Chapter || s != me.Stage || c >= StagesPerChapter.Length) return 200;
                    if (s + 1 == StagesPerChapter[c]) { me.Chapter++; me.Stage = 0; } else me.Stage++;
                    me.Gold += StageGoldReward;
                    data = new { me.Chapter, me.Stage, me.Gold, Reward = StageGoldReward };
                    return 100;
                }
                case "/pvp/battle/start":
                    if (!I(f, "OpponentElo", out t) || F(f, "BattleMode") != "0" && F(f, "BattleMode") != "1") return 200;
                    if (F(f, "BattleMode") == "1") me.LastBattleOpponentElo = t;
                    return 100;
                case "/pvp/battle/end":
                    return BattleEnd(me, F(f, "BattleMode"), F(f, "BattleState"), out data);
                case "/friend/list":
                {
                    var list = me.Friends.Select(ByMid).Where(a => a != null)
                        .OrderByDescending(a => a.Level).ThenByDescending(a => a.Score).Select(Friend).ToArray();
                    data = new { SelfMID = me.MID, FriendList = list };
                    return list.Length == 0 ? 103 : 100;
                }
                case "/friend/add":
                {
                    if (F(f, "Mail") == "") return 200;
                    var other = ByMail(F(f, "Mail"));
                    if (other == null) return 213;
                    if (other == me) return 200;
                    if (me.Friends.Contains(other.MID)) return 214;
                    if (me.Friends.Count >= MaxFriendNumber || other.Friends.Count >= MaxFriendNumber) return 215;
                    me.Friends.Add(other.MID);
                    other.Friends.Add(me.MID);
                    data = new { SelfMID = me.MID, NewFriend = Friend(other) };
                    return 100;
                }
                default: // "/friend/remove"
                {
                    string mid = F(f, "MID");
                    if (!me.Friends.Remove(mid)) return 216;
                    ByMid(mid)?.Friends.Remove(me.MID);
                    data = new { SelfMID = me.MID, RemovedMID = mid };
                    return 100;
                }
            }
        }

        static void Login(Account a)
        {
            if (a.Certificate != "") a.OldCertificates.Add(a.Certificate);
            a.Certificate = NewKey();
        }

        // StartScene/ShopMenu/DataController.MakeElfGoodsData: low 400 gold / 19 diamonds, mid 1800 / 49, high 3200 / 99; others not sold.
        static int Price(int typeId, bool gold)
        {
            if (LowPriceElfId.Contains(typeId)) return gold ? 400 : 19;
            if (MidPriceElfId.Contains(typeId)) return gold ? 1800 : 49;
            if (HighPriceElfId.Contains(typeId)) return gold ? 3200 : 99;
            return 0;
        }

        /// <summary>
        /// Ranked ("1") moves score by ChessBattleScene/MainController.CalculateElo against LastBattleOpponentElo (as
        /// SetBlueTeamScoreInfo(win, lose) takes it: at level 1 nothing is lost); casual ("0") keeps the score. A win
        /// pays the level's reward (LevelDataController.GetLevelReward) while the day's RewardTimes last.
        /// </summary>
        static int BattleEnd(Account me, string mode, string state, out object data)
        {
            data = null;
            if (mode != "0" && mode != "1" || state != "0" && state != "1" && state != "2") return 200;
            string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            if (me.RewardDay != today) { me.RewardDay = today; me.RewardTimes = DailyRewardTimes; }
            int offset = 0, reward = 0, level = me.Level;
            if (mode == "1" && state != "2")
            {
                int own = me.Level * 100 + me.Score, opponent = me.LastBattleOpponentElo != 0 ? me.LastBattleOpponentElo : own;
                int step = own == opponent ? 0 : (Math.Abs(own - opponent) - 1) / 10;
                int win = Math.Max(1, own > opponent ? 13 - step : 13 + step), lose = Math.Max(1, own > opponent ? 13 + step : 13 - step);
                if (me.Level == 1) lose = 0;
                offset = state == "0" ? win : lose;
                AddUserScore(me, state == "0" ? win : -lose);
            }
            if (state == "0" && me.RewardTimes > 0)
            {
                reward = 22 + 2 * (level - 1);   // GetLevelReward: 22 at BronzeLv1 up to 50 at LegendLv3
                me.RewardTimes--;
                me.Gold += reward;
            }
            me.LastBattleOpponentElo = 0;
            data = new { me.Gold, me.Level, me.Score, ScoreOffset = offset, Reward = reward, me.RewardTimes };
            return 100;
        }

        // Common/Datacache/DatacacheController.AddUserScore, plus the highest level and score reached.
        static void AddUserScore(Account a, int value)
        {
            if (value > 0)
            {
                if (a.Score == 100 && a.Level == 15) return;
                a.Score += value;
                if (a.Score >= 100)
                {
                    if (a.Level >= 15) { a.Level = 15; a.Score = 100; }
                    else { a.Score -= 100; a.Level++; }
                }
            }
            else if (value < 0 && a.Level > 1)
            {
                a.Score += value;
                if (a.Score <= -20) { a.Score = 80; a.Level--; }
            }
            if (a.Level * 100 + a.Score > a.MaxLevel * 100 + a.MaxScore) { a.MaxLevel = a.Level; a.MaxScore = a.Score; }
        }
    }
}
