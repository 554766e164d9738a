using System;
using System.Collections.Generic;
using System.Linq;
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
            EngineHost.SetSceneSetup(Base.Config.BattleSceneIndex, SetUpBattleScene);
            // The confirm box follows the password box it sits under.
            EngineHost.SetSceneSetup(Base.Config.LoginSceneIndex, () => Find<LoginScene.SettingMenu.FollowCheckBox>().followInputField =
                Find<LoginScene.SettingMenu.PasswordBox>().inputField);
            EngineHost.SetSceneSetup(Base.Config.StartSceneIndex, () => Find<StartScene.SettingMenu.BindMenu.FollowCheckBox>().followInputField =
                Find<StartScene.SettingMenu.BindMenu.PasswordBox>().inputField);
            foreach (var scene in Controllers)
            {
                var held = scene.Value.Select(Player.FindType).ToList();
                if (ButtonNamespaces.TryGetValue(scene.Key, out var ns))
                    held.AddRange(types.Where(t => t.Namespace != null && (t.Namespace == ns || t.Namespace.StartsWith(ns + "."))
                        && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !held.Contains(t)
                        && t.GetMethod("OnClicked", Type.EmptyTypes) != null && !Parts.Contains(t.Name) && !IsReferenced(t, types)));
                EngineHost.SetScene(scene.Key, held.ToArray());
            }
        }

        static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        /// <summary>The battle scene's saved values: its dialogs hidden, the benches empty, the red side's bench and clock red, the search's cancel button.</summary>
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
            // A standalone button sits on its menu: under the menu's field named like it, else under the menu's self.
            foreach (var button in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => !Parts.Contains(b.GetType().Name)
                && b.GetType().Namespace?.StartsWith("ChessBattleScene.") == true && b.GetType().GetMethod("OnClicked", Type.EmptyTypes) != null))
            {
                var menu = typeof(ChessBattleScene.MainController).GetFields().Select(f => f.GetValue(main)).FirstOrDefault(m => m?.GetType().Namespace == button.GetType().Namespace);
                var name = char.ToLower(button.GetType().Name[0]) + button.GetType().Name.Substring(1);
                if (menu != null) button.transform.SetParent(((GameObject)(menu.GetType().GetField(name) ?? menu.GetType().GetField("self")).GetValue(menu)).transform, false);
            }
        }

        /// <summary>A button some field refers to is made with its owner; the others stand in the scene.</summary>
        static bool IsReferenced(Type button, Type[] types)
        {
            return types.Where(t => !t.Name.Contains("<")).Any(t => t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .Any(f => f.FieldType == button || f.FieldType.GetElementType() == button));
        }
    }
}
