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
            [Base.Config.BattleSceneIndex] = new[] { "ChessBattleScene.MainController" },
        };

        static readonly Dictionary<int, string> ButtonNamespaces = new Dictionary<int, string>
        {
            [Base.Config.LoginSceneIndex] = "LoginScene",
            [Base.Config.StartSceneIndex] = "StartScene",
            [Base.Config.BattleSceneIndex] = "ChessBattleScene",
        };

        /// <summary>Rows and parts the code reaches through GetComponent on their own objects: a scene has many or none standing alone.</summary>
        static readonly string[] Parts = { "Slot", "ElfGoods", "DiamondGoods", "FriendDeck", "StageButton", "ChapterButton", "NameBox" };

        public static void Install()
        {
            var types = typeof(Base.Config).Assembly.GetTypes();
            EngineHost.SetArraySize(typeof(StartScene.HomeMenu.PlayMenu.PlayMenuController), "talkContent", 2);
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

        /// <summary>A button some field refers to is made with its owner; the others stand in the scene.</summary>
        static bool IsReferenced(Type button, Type[] types)
        {
            return types.Where(t => !t.Name.Contains("<")).Any(t => t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .Any(f => f.FieldType == button || f.FieldType.GetElementType() == button));
        }
    }
}
