/*
 * Drives the client through the start scene's elf tab and shop with Player taps. Each test then
 * checks three places against each other: the server's Account object, the local
 * DatacacheController, and the texts on screen. Every test begins with StartHome, which lets the
 * server-side account be edited before the client logs in. Restart logs in again so that
 * persistence across a new login can be asserted. Purchases go through a confirm tap, and error
 * popups are read through ErrorCode and then waited out before the next tap.
 */
using System;
using System.Linq;
using Common.Api;
using Common.Datacache;
using Common.Elf_Chess;
using GameServer;
using Host;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Elf = StartScene.ElfMenu;
using Shop = StartScene.ShopMenu;

namespace Tests
{
    public class ElfShopTests : Game
    {
        /// <summary>
        /// Object paths for Player.Tap and Player.Find, where a trailing index picks one of several
        /// instances. Slot with index 4 is therefore one slot, not a count.
        /// </summary>
        const string Slot = "StartScene.ElfMenu.SlotMenu.Slot", Move = "StartScene.ElfMenu.ElfInfoMenu.MoveButton", Goods = "StartScene.ShopMenu.ShopMainMenu.ElfGoods",
            Pack = "StartScene.ShopMenu.ShopMainMenu.DiamondGoods", Gift = "StartScene.ShopMenu.ShopMainMenu.GiftGoods", PigIcon = "StartScene.ShopMenu.GiftPurchaseMenu.PigGiftGoods";
        /// <summary>
        /// Expression-bodied, so each use calls GetInstance again and never holds an instance
        /// across a Restart.
        /// </summary>
        static Elf.DataController Slots => Elf.DataController.GetInstance();
        static Shop.MainController ShopMenu => Shop.MainController.GetInstance();
        static DatacacheController Cache => DatacacheController.GetInstance();
        static string TextOf(GameObject go) => go.GetComponent<Text>().text;
        /// <summary>
        /// Gives the empty string when no error popup is open, so asserting "" means the popup has
        /// closed, while a code means it is still showing.
        /// </summary>
        static string ErrorCode() => Common.Error.ErrorMenu.GetInstance().IsActive() ? TextOf(Common.Error.ErrorMenu.GetInstance().errorCodeText) : "";

        /// <summary>A returning player (terms accepted, named) in the start scene; setUp edits the server account first.</summary>
        Account StartHome(Action<Account> setUp = null)
        {
            // The first launch creates the account on the server, and its id is read back from the
            // client. The account is edited, and only then does Restart log in, so the client
            // loads the edited values. The returned Account is the one later asserts read gold,
            // diamonds and elves from directly.
            LaunchToLoginMenu();
            var account = Server.FindAccount(ApiController.GetInstance().GetCurrentUserId());
            account.AcceptTerms = true;
            account.Name = "Ann";
            setUp?.Invoke(account);
            Restart();
            return account;
        }

        void Restart()
        {
            LaunchToLoginMenu();
            // Tapping start is the login, and the wait lets the start scene come up before the
            // test taps its buttons.
            Player.Tap("LoginScene.LoginMenu.StartButton");
            Player.Wait(3f);
        }

        /// <summary>Index of the shown elf goods for sale at this diamond price and not owned.</summary>
        static int GoodsPriced(int diamond) =>
            Array.FindIndex(Shop.DataController.GetInstance().GetAllElfGoodsData(), g => g.diamond == diamond && !Shop.DataController.GetInstance().CheckElfExist(g));

        [Fact]
        public void TeamIsFieldedSortedAndKeptAcrossTheTabAndARestart()
        {
            StartHome();
            Player.Tap("StartScene.BaseUI.ElfMenuButton");
            for (int n = 0; n < 3; n++)
            {
                // Play slots are indexes 0 to 2 and rest slots follow, so index 4 is rest slot 1,
                // as the name check below ties them. After each move the next piece shifts into
                // that index, so three taps field three different pieces.
                Player.Tap(Slot, "OnClicked", 4);   // 3 is the king, first by consume
                Player.Tap(Move);
            }
            var team = Slots.GetAllElfTypeIdInPlayGroup(true);
            // -1 marks an empty play slot, and none may be left after three moves.
            Assert.DoesNotContain(-1, team);
            // Moving play slot 0 out leaves a -1 hole in place rather than shifting the other two
            // left, and the removed piece becomes rest slot 0.
            Player.Tap(Slot, "OnClicked", 0);
            Player.Tap(Move);
            Assert.Equal(new[] { -1, team[1], team[2] }, Slots.GetAllElfTypeIdInPlayGroup(true));
            Assert.Equal(team[0], Slots.GetRestSlotData(0).typeId);
            // Skip(1) keeps only the two pieces still fielded, so the hole's -1 is never looked up
            // and the shown consume is team[1] plus team[2].
            int consume = team.Skip(1).Sum(id => ElfDataController.GetInstance().GetElfData(id).consume);
            Assert.Equal(consume.ToString(), TextOf(Elf.MainController.GetInstance().slotMenuController.consumeText));

            Player.Tap("StartScene.ElfMenu.SlotMenu.SortButton");   // consume ascending -> life descending
            // The rest list is read again after the sort and must already be in descending life
            // order. The next line checks that slot object 4 on screen shows rest slot 1's name.
            var lives = Slots.GetRestSlotData().Select(s => ElfDataController.GetInstance().GetElfData(s.typeId).life).ToList();
            Assert.Equal(lives.OrderByDescending(l => l), lives);
            Assert.Equal(ElfDataController.GetInstance().GetElfData(Slots.GetRestSlotData(1).typeId).typeName, TextOf(((Elf.SlotMenu.Slot)Player.Find(Slot, 4)).nameText));

            // The cached play list is checked after leaving the tab, and again after a new login.
            // The preference value left by the single sort tap must also survive the login.
            Player.Tap("StartScene.BaseUI.HomeMenuButton");
            Assert.Equal(new[] { -1, team[1], team[2] }, Cache.GetElfPlayList());
            Restart();
            Assert.Equal(new[] { -1, team[1], team[2] }, Cache.GetElfPlayList());
            Assert.Equal(3, Cache.gameData.preference.elfSortType);
        }

        [Fact]
        public void ElfInfoShowsThePieceAndRenameRefusesBadNames()
        {
            var account = StartHome();
            Player.Tap("StartScene.BaseUI.ElfMenuButton");
            Player.Tap(Slot, "OnClicked", 4);
            var info = Elf.MainController.GetInstance().elfInfoMenuController;
            int typeId = Slots.GetRestSlotData(1).typeId;
            var elf = ElfDataController.GetInstance().GetElfData(typeId);
            // skillInfo holds line breaks as a backslash followed by n, while the screen shows
            // real line breaks, hence the Replace before comparing.
            Assert.Equal(new[] { elf.typeName, elf.consume.ToString(), elf.intro, elf.attack.ToString(), elf.life.ToString(), elf.skillInfo.Replace("\\n", "\n") },
                new[] { info.typeText, info.consumeText, info.elfIntroText, info.attackText, info.lifeText, info.skillInfoText }.Select(TextOf));

            // Only the first name is accepted and each later one is refused. Both the server
            // account and the input box must still hold the first name, so a refusal puts the box
            // back instead of keeping the typed text.
            foreach (var name in new[] { "Bob", "a b!", "fuckoff", "toolongname" })
            {
                Player.TypeText("StartScene.ElfMenu.MainController.elfInfoMenuController.nameBox", name);
                // The rename is triggered by the box's OnFinished, not by typing, and the wait
                // lets the answer arrive before the asserts.
                Player.Tap("StartScene.ElfMenu.ElfInfoMenu.NameBox", "OnFinished");
                Player.Wait(1f);
                Assert.Equal("Bob", account.Elves[typeId]);
                Assert.Equal("Bob", info.nameBox.GetComponent<InputField>().text);
            }
            // The new name also reaches the rest slot data and the slot's label without reopening
            // the tab.
            Assert.Equal("Bob", Slots.GetRestSlotData(1).name);
            Assert.Equal("Bob", TextOf(((Elf.SlotMenu.Slot)Player.Find(Slot, 4)).nameText));
        }

        [Fact]
        public void ShopListsAndSortsGoods()
        {
            StartHome();
            Player.Tap("StartScene.BaseUI.ShopMenuButton");
            var goods = Shop.DataController.GetInstance().GetAllElfGoodsData();
            // The shop offers as many goods as the three price lists hold together.
            Assert.Equal(Base.Config.LowPriceElfId.Length + Base.Config.MidPriceElfId.Length + Base.Config.HighPriceElfId.Length, goods.Length);
            // Evaluated on each call, so after a sort it reads the reordered screen. Comparing it
            // with the goods order shows that the screen follows the data order.
            Func<string[]> shown = () => Enumerable.Range(0, goods.Length).Select(i => TextOf(((Shop.ShopMainMenu.ElfGoods)Player.Find(Goods, i)).nameText)).ToArray();
            Func<int, int> consume = id => ElfDataController.GetInstance().GetElfData(id).consume;
            Assert.Equal(goods.Select(g => ElfDataController.GetInstance().GetElfData(g.typeId).typeName), shown());
            // Equality with a sorted copy proves ascending consume order by default, and pieces
            // with equal consume pass in either order.
            Assert.Equal(goods.Select(g => consume(g.typeId)).OrderBy(c => c), goods.Select(g => consume(g.typeId)));
            // Pack 0 gives 100 diamonds, which is the gain expected later when a paid receipt is
            // retried.
            Assert.Equal(new[] { "100", "550", "2500" }, Enumerable.Range(0, 3).Select(i => TextOf(((Shop.ShopMainMenu.DiamondGoods)Player.Find(Pack, i)).gainDiamondText)));
            Assert.True(ShopMenu.shopMainMenu.giftBlock.activeSelf);

            Player.Tap("StartScene.ShopMenu.ShopSortMenu.SortButton");   // consume descending
            // Fetched again because the sort reorders the goods data itself, not only the screen.
            goods = Shop.DataController.GetInstance().GetAllElfGoodsData();
            Assert.Equal(goods.Select(g => consume(g.typeId)).OrderByDescending(c => c), goods.Select(g => consume(g.typeId)));
            Assert.Equal(goods.Select(g => ElfDataController.GetInstance().GetElfData(g.typeId).typeName), shown());
            // The shop rebuilds its goods in consume order when it opens again: the sorting starts over.
            Player.Tap("StartScene.BaseUI.HomeMenuButton");
            Player.Tap("StartScene.BaseUI.ShopMenuButton");
            Player.Tap("StartScene.ShopMenu.ShopSortMenu.SortButton");
            goods = Shop.DataController.GetInstance().GetAllElfGoodsData();
            Assert.Equal(goods.Select(g => consume(g.typeId)).OrderByDescending(c => c), goods.Select(g => consume(g.typeId)));
        }

        [Fact]
        public void BuyingAnElfWithGoldAndWithDiamondsKeepsItAfterANewLogin()
        {
            var account = StartHome();
            Player.Tap("StartScene.BaseUI.ShopMenuButton");
            var bought = new int[2];
            foreach (var byGold in new[] { true, false })
            {
                // GoodsPriced skips owned goods, so after the gold purchase the second pass finds
                // a different 19-diamond piece. Buying keeps the goods at its index and only shows
                // ownedText, which the assert below reads.
                int i = GoodsPriced(19);
                bought[byGold ? 0 : 1] = Shop.DataController.GetInstance().GetAllElfGoodsData()[i].typeId;
                Player.Tap(Goods, byGold ? "OnGoldClicked" : "OnDiamondClicked", i);
                Player.Tap("StartScene.ShopMenu.PurchaseCheckMenu.OkButton");
                Player.Wait(1f);
                Assert.True(((Shop.ShopMainMenu.ElfGoods)Player.Find(Goods, i)).ownedText.activeSelf);
            }
            // Two purchases of 19-diamond pieces: the gold one lowered gold by 400, and the
            // diamond one lowered diamonds by 19. The cache and the gold label must then agree
            // with the server.
            Assert.Equal((Server.StartGold - 400, Server.StartDiamond - 19), (account.Gold, account.Diamond));
            Assert.Equal((account.Gold, account.Diamond), (Cache.GetGold(), Cache.GetDiamond()));
            Assert.Equal(account.Gold.ToString(), TextOf(StartScene.BaseUI.MainController.GetInstance().currencyBlock.goldText));
            Assert.All(bought, id => Assert.True(account.Elves.ContainsKey(id)));
            // Bought pieces appear in the rest slots at once. The cached elf list is checked only
            // after a trip through the elf tab and back home, then again after a new login.
            Assert.All(bought, id => Assert.Contains(id, Slots.GetRestSlotData().Select(s => s.typeId)));

            Player.Tap("StartScene.BaseUI.ElfMenuButton");
            Player.Tap("StartScene.BaseUI.HomeMenuButton");
            Assert.All(bought, id => Assert.Contains(id, Cache.gameData.allElf.allElfData.Select(e => e.typeId)));
            Restart();
            Assert.All(bought, id => Assert.Contains(id, Cache.gameData.allElf.allElfData.Select(e => e.typeId)));
        }

        [Fact]
        public void BuyingWithTooLittleMoneyOrAnOwnedPieceIsRefused()
        {
            int owned = Base.Config.LowPriceElfId[0];
            // 399 gold is one short of the 400 that a gold purchase cost in the test above. The
            // owned piece is added with an empty name before login, so the client already counts
            // it as owned.
            var account = StartHome(a => { a.Gold = 399; a.Elves[owned] = ""; });
            Player.Tap("StartScene.BaseUI.ShopMenuButton");
            var goods = Shop.DataController.GetInstance().GetAllElfGoodsData();
            // Each case pairs a goods index, a payment kind and the popup code expected. The first
            // buys an unowned 19-diamond piece with gold, and the second buys the owned piece with
            // diamonds.
            foreach (var (i, byGold, code) in new[] { (GoodsPriced(19), true, "210"), (Array.FindIndex(goods, g => g.typeId == owned), false, "200") })
            {
                Player.Tap(Goods, byGold ? "OnGoldClicked" : "OnDiamondClicked", i);
                Player.Tap("StartScene.ShopMenu.PurchaseCheckMenu.OkButton");
                Assert.Equal(code, ErrorCode());
                // The wait lets the popup close, so the next case starts with no popup showing.
                Player.Wait(4f);
            }
            Assert.Equal((399, Server.StartDiamond), (account.Gold, account.Diamond));
            Assert.Equal((399, Server.StartDiamond), (Cache.GetGold(), Cache.GetDiamond()));
            // One more than the basic pieces means neither refused purchase added an elf.
            Assert.Equal(Base.Config.BasicElfId.Length + 1, account.Elves.Count);   // the basic pieces, the owned one
        }

        [Fact]
        public void DiamondsAndTheGiftAreAnsweredUnpaidAndAPaidReceiptIsRetriedAtTheNextLogin()
        {
            var account = StartHome();
            Player.Tap("StartScene.BaseUI.ShopMenuButton");
            // Without a paid store purchase, both the pack and the gift end on code -5, with no
            // diamonds added and nothing saved as pending.
            Player.Tap(Pack, "OnClicked", 0);
            Assert.Equal("-5", ErrorCode());
            Player.Wait(4f);
            Player.Tap(Gift);
            Player.Tap("StartScene.ShopMenu.GiftPurchaseMenu.OkButton");
            Assert.Equal("-5", ErrorCode());
            Player.Wait(4f);
            Assert.Equal(Server.StartDiamond, account.Diamond);
            Assert.Empty(Cache.GetPendingReceiptsFromFile().receipts);

            // The paid receipt is kept in the pending file with product type "diamond" while the
            // account stays unchanged. Once the server accepts receipts, the next login retries
            // it, adds pack 0's 100 diamonds, and empties the pending list.
            StandInStore.PayNextPurchase = true;   // paid, but the server refuses the receipt
            Player.Tap(Pack, "OnClicked", 0);
            Assert.Equal("-5", ErrorCode());
            Player.Wait(4f);
            Assert.Equal("diamond", Cache.GetPendingReceiptsFromFile().receipts.Single().productType);
            Assert.Equal(Server.StartDiamond, account.Diamond);
            Server.AcceptReceipts = true;
            Restart();
            Assert.Equal(Server.StartDiamond + 100, account.Diamond);
            Assert.Equal(account.Diamond, Cache.GetDiamond());
            Assert.Empty(Cache.GetPendingReceiptsFromFile().receipts);
        }

        [Fact]
        public void GiftPopupIconsOpenTheElfInfo()
        {
            StartHome();
            Player.Tap("StartScene.BaseUI.ShopMenuButton");
            Player.Tap(Gift);
            // Icon index 1 carries the second id of ThreePigElfId. Tapping it opens the shop's own
            // elf info panel with that piece's name.
            var icon = (Shop.GiftPurchaseMenu.PigGiftGoods)Player.Find(PigIcon, 1);
            Assert.Equal(Base.Config.ThreePigElfId[1], icon.elfId);
            Player.Tap(PigIcon, "OnClicked", 1);
            Assert.True(ShopMenu.elfInfoMenu.self.activeSelf);
            Assert.Equal(ElfDataController.GetInstance().GetElfData(icon.elfId).typeName, TextOf(ShopMenu.elfInfoMenu.nameText));
        }
    }
}
