using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The scene table the engine stand-in builds scenes from (the scenes themselves are not part of the scripts):
    /// each scene holds its controllers and the buttons of its namespace that no code refers to.
    /// </summary>
    public static class Scenes
    {
        static readonly Dictionary<int, string[]> Controllers = new Dictionary<int, string[]>
        {
            [Base.Config.PrepareSceneIndex] = new[] { "PrepareScene.MainController", "PrepareScene.AudioController",
                "Common.Api.ApiController", "Common.FileIO.FileController", "Common.Error.ErrorMenu",
                "Common.Loading.ServerLoadingMenu", "Common.Network.MatchController" },
            [Base.Config.LoginSceneIndex] = new[] { "LoginScene.MainController" },
            [Base.Config.StartSceneIndex] = new[] { "StartScene.MainController" },
            [Base.Config.BattleSceneIndex] = new[] { "ChessBattleScene.MainController", "Common.Effect.EffectController",
                "Common.FlowText.FlowTextController", "Common.FlowText.FlowTextFrontController", "Common.Movement.SplinePainter" },
        };

        static readonly Dictionary<int, string> ButtonNamespaces = new Dictionary<int, string>
        {
            [Base.Config.LoginSceneIndex] = "LoginScene",
            [Base.Config.StartSceneIndex] = "StartScene",
            [Base.Config.BattleSceneIndex] = "ChessBattleScene",
        };

        /// <summary>Rows and parts the code reaches through GetComponent on their own objects: a scene has many or none standing alone.</summary>
        static readonly string[] Parts = { "Slot", "ElfGoods", "DiamondGoods", "FriendDeck", "StageButton", "ChapterButton", "NameBox",
            "Grid", "EmojiEffect" };

        public static void Install()
        {
            var types = typeof(Base.Config).Assembly.GetTypes();
            EngineHost.SetArraySize(typeof(StartScene.HomeMenu.PlayMenu.PlayMenuController), "talkContent", 2);
            EngineHost.SetArraySize(typeof(ChessBattleScene.BattleMenu.ElfGroup), "allElfGroup", 7);
            EngineHost.SetArraySize(typeof(ChessBattleScene.BattleMenu.RestDeckMenu), "allDeck", 6);
            foreach (var field in new[] { "option01Sound", "option02Sound", "option03Sound", "option04Sound" })
                EngineHost.SetArraySize(typeof(ChessBattleScene.BattleMenu.EmojiMenu), field, 1);
            EngineHost.SetSceneSetup(Base.Config.BattleSceneIndex, () => { SetUpBattleScene(); PlaceButtons(Base.Config.BattleSceneIndex); });
            // The confirm box follows the password box it sits under; the setting menu's main block holds its parts that are not blocks.
            EngineHost.SetSceneSetup(Base.Config.LoginSceneIndex, () =>
            {
                Find<LoginScene.SettingMenu.FollowCheckBox>().followInputField = Find<LoginScene.SettingMenu.PasswordBox>().inputField;
                var setting = Find<LoginScene.MainController>().settingMenu;
                foreach (var field in setting.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject) && f.Name != "self" && !f.Name.EndsWith("Block")))
                    ((GameObject)field.GetValue(setting)).transform.SetParent(setting.mainBlock.transform, false);
                PlaceButtons(Base.Config.LoginSceneIndex);
                // The bind block holds the mail, password and confirm boxes; the login block holds a mail and a password box of its own.
                var bind = setting.bindMailBlock.GetComponent<LoginScene.SettingMenu.BindMailBlock.BindMailBlockController>();
                Find<LoginScene.SettingMenu.MailBox>().transform.SetParent(bind.mailBlock.transform, false);
                Find<LoginScene.SettingMenu.PasswordBox>().transform.SetParent(bind.passwordBlock.transform, false);
                Find<LoginScene.SettingMenu.FollowCheckBox>().transform.SetParent(bind.checkPasswordBlock.transform, false);
                var login = setting.loginBlock.GetComponent<LoginScene.SettingMenu.LoginBlock.LoginBlockController>();
                login.mailBlock.AddComponent<LoginScene.SettingMenu.MailBox>();
                login.passwordBlock.AddComponent<LoginScene.SettingMenu.PasswordBox>();
            });
            EngineHost.SetSceneSetup(Base.Config.StartSceneIndex, () =>
            {
                Find<StartScene.SettingMenu.BindMenu.FollowCheckBox>().followInputField = Find<StartScene.SettingMenu.BindMenu.PasswordBox>().inputField;
                // The five menus are saved hidden: the code shows each to set it up, then shows the one the player opens.
                var main = Find<StartScene.MainController>();
                foreach (var self in new[] { main.elfMenuController.GetComponent<StartScene.ElfMenu.MainController>().self,
                    main.friendMenuController.GetComponent<StartScene.FriendMenu.MainController>().self, main.homeMenuController.GetComponent<StartScene.HomeMenu.MainController>().self,
                    main.shopMenuController.GetComponent<StartScene.ShopMenu.MainController>().self, main.settingMenuController.GetComponent<StartScene.SettingMenu.MainController>().self })
                    self.SetActive(false);
                // The name menu's input field is its name box, with the OK button's alerts; the gift shows its three elves.
                var ok = Find<StartScene.NameMenu.OkButton>();
                var box = ok.nameInputField.AddComponent<StartScene.NameMenu.NameBox>();
                (box.parentBlock, box.alertText, box.dirtyAlertText) = (main.nameMenu, ok.nameAlertText, ok.dirtyNameAlertText);
                Find<StartScene.ShopMenu.GiftPurchaseMenu.PigGiftGoods>().elfId = Base.Config.ThreePigElfId[0];
                foreach (var elfId in Base.Config.ThreePigElfId.Skip(1))
                    new GameObject(nameof(StartScene.ShopMenu.GiftPurchaseMenu.PigGiftGoods)).AddComponent<StartScene.ShopMenu.GiftPurchaseMenu.PigGiftGoods>().elfId = elfId;
                PlaceButtons(Base.Config.StartSceneIndex);
                // The shop's sort button sits on the elf block: the code never opens the sort menu itself.
                Find<StartScene.ShopMenu.ShopSortMenu.SortButton>().transform.SetParent(
                    main.shopMenuController.GetComponent<StartScene.ShopMenu.MainController>().shopMainMenu.elfBlock.transform, false);
            });
            foreach (var scene in Controllers)
            {
                var held = scene.Value.Select(Player.FindType).ToList();
                if (ButtonNamespaces.TryGetValue(scene.Key, out var ns))
                    held.AddRange(types.Where(t => t.Namespace != null && (t.Namespace == ns || t.Namespace.StartsWith(ns + "."))
                        && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !held.Contains(t)
                        && t.GetMethod("OnClicked", Type.EmptyTypes) != null && !Parts.Contains(t.Name) && !IsReferenced(t, types)));
                Standalone[scene.Key] = held.Skip(scene.Value.Length).ToArray();
                EngineHost.SetScene(scene.Key, held.ToArray());
            }
        }

        /// <summary>The buttons each scene holds on their own objects, outside the code's references.</summary>
        static readonly Dictionary<int, Type[]> Standalone = new Dictionary<int, Type[]>();

        static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>The battle scene's saved values: its dialogs hidden, the benches empty, the red side's bench and clock red, the search's cancel button, the hint's texts in its block.</summary>
        static void SetUpBattleScene()
        {
            var main = Find<ChessBattleScene.MainController>();
            foreach (var menu in new object[] { main.timeAlertMenu, main.victoryMenu, main.loseMenu, main.pvpInfoMenu,
                main.settingMenu, main.qAMenu, main.storyMenu, main.teamElfMenu })
                ((GameObject)menu.GetType().GetField("self").GetValue(menu)).SetActive(false);
            foreach (var deck in new[] { main.battleMenu.blueDeckMenu, main.battleMenu.redDeckMenu })
                foreach (var slot in deck.GetComponent<ChessBattleScene.BattleMenu.RestDeckMenu>().allDeck)
                {
                    var restDeck = slot.GetComponent<ChessBattleScene.BattleMenu.RestDeck>();
                    restDeck.filled.SetActive(false);
                    if (deck == main.battleMenu.redDeckMenu) restDeck.team = Common.Datacache.Team.Red;
                }
            main.preLoadMenu.GetComponent<Common.Loading.PreLoadMenu>().cancelFindPvPMatchButton.AddComponent<Common.Loading.CancelFindPvPMatchButton>();
            main.battleMenu.redRoundTimer.GetComponent<ChessBattleScene.BattleMenu.RoundTimer>().timerTeam = Common.Datacache.Team.Red;
            // The hint's texts sit in its block.
            var hint = main.hintMenu;
            foreach (var text in new[] { hint.title, hint.opTitle, hint.opText, hint.hintTitle, hint.hintText }) text.transform.SetParent(hint.block.transform, false);
        }

        /// <summary>
        /// A standalone button sits on its menu (the one of its namespace, else of the nearest outer one): under the menu's field
        /// named like it, else under the menu's main block, else under the menu's self.
        /// </summary>
        static void PlaceButtons(int scene)
        {
            var menus = Menus((MonoBehaviour)UnityEngine.Object.FindObjectOfType(Player.FindType(Controllers[scene][0])));
            foreach (var type in Standalone[scene])
            {
                var ns = type.Namespace;
                while (!menus.ContainsKey(ns) && ns.Contains(".")) ns = ns.Substring(0, ns.LastIndexOf('.'));
                if (!menus.TryGetValue(ns, out var menu)) continue;
                var name = char.ToLower(type.Name[0]) + type.Name.Substring(1);
                var place = new[] { name, "mainBlock" }.Select(f => menu.menu?.GetType().GetField(f, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.GetValue(menu.menu) as GameObject)
                    .FirstOrDefault(g => g != null) ?? menu.self;
                foreach (Component button in UnityEngine.Object.FindObjectsOfType(type)) button.transform.SetParent(place.transform, false);
            }
        }

        /// <summary>
        /// The scene's menus by namespace, from its main controller down: the menus in their fields, and the object fields named
        /// after a namespace (a "Controller" ending left off), with that namespace's controller on them where it has one.
        /// </summary>
        static Dictionary<string, (object menu, GameObject self)> Menus(MonoBehaviour main)
        {
            var types = typeof(Base.Config).Assembly.GetTypes();
            var scene = main.GetType().Namespace;
            var menus = new Dictionary<string, (object menu, GameObject self)>();
            var queue = new Queue<(object menu, GameObject self)>();
            queue.Enqueue((main, main.gameObject));
            while (queue.Count > 0)
            {
                var (menu, self) = queue.Dequeue();
                var ns = menu.GetType().Namespace;
                if (menus.ContainsKey(ns)) continue;
                self = menu.GetType().GetField("self")?.GetValue(menu) as GameObject ?? self;
                menus[ns] = (menu, self);
                foreach (var field in menu.GetType().GetFields())
                {
                    var value = field.GetValue(menu);
                    if (value is GameObject part)
                    {
                        var name = field.Name.EndsWith("Controller") ? field.Name.Substring(0, field.Name.Length - "Controller".Length) : field.Name;
                        var partNs = ns + "." + char.ToUpper(name[0]) + name.Substring(1);
                        var controller = types.Where(t => t.Namespace == partNs && typeof(MonoBehaviour).IsAssignableFrom(t))
                            .FirstOrDefault(t => t.Name == "MainController" || t.Name == partNs.Substring(ns.Length + 1) + "Controller");
                        if (controller != null) queue.Enqueue((part.GetComponent(controller), part));
                        else if (types.Any(t => t.Namespace == partNs) && !menus.ContainsKey(partNs)) menus[partNs] = (null, part);
                    }
                    else if (value != null && value.GetType().Namespace?.StartsWith(scene + ".") == true && !(value is GameObject))
                        queue.Enqueue((value, value is Component c ? c.gameObject : self));
                }
            }
            return menus;
        }

        /// <summary>A button some field refers to is made with its owner; the others stand in the scene.</summary>
        static bool IsReferenced(Type button, Type[] types)
        {
            return types.Where(t => !t.Name.Contains("<")).Any(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Any(f => f.FieldType == button || f.FieldType.GetElementType() == button));
        }
    }
}
