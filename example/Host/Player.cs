using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>What the Unity player does for the game: runs frames and passes on taps and typing.</summary>
    public static class Player
    {
        static readonly BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        static int logShown;

        /// <summary>Hands the engine the scene table and loads the prepare scene, as the player starts the game.</summary>
        public static void Start()
        {
            EngineHost.Reset();
            logShown = 0;
            Scenes.Install();
            UnityEngine.SceneManagement.SceneManager.LoadScene(Base.Config.PrepareSceneIndex);
            EngineHost.Run(1f);
        }

        public static Type FindType(string name)
        {
            var asm = typeof(Base.Config).Assembly;
            return asm.GetType(name) ?? asm.GetTypes().FirstOrDefault(t => t.Name == name)
                ?? throw new ArgumentException("no type " + name);
        }

        /// <summary>The active component of a type whose name or full name is given (the index-th one).</summary>
        public static Component Find(string typeName, int index = 0)
        {
            var type = FindType(typeName);
            var found = Object.FindObjectsOfType(type).Cast<Component>().Where(c => EngineHost.IsShown(c.gameObject)).ToList();
            if (index >= found.Count) throw new InvalidOperationException("nothing shown of type " + typeName);
            return found[index];
        }

        /// <summary>Taps a component: calls its OnClicked, or the handler named.</summary>
        public static void Tap(string typeName, string handler = "OnClicked", int index = 0)
        {
            var target = Find(typeName, index);
            var method = target.GetType().GetMethod(handler, Any, null, Type.EmptyTypes, null)
                ?? throw new MissingMethodException(typeName, handler);
            if (handler == "OnToggle") { var toggle = target.GetComponent<Toggle>(); toggle.isOn = !toggle.isOn; }
            var result = method.Invoke(target, null);
            if (result is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
            EngineHost.Run(0.5f);
        }

        /// <summary>Resolves "Type.field.field" from the active component of that type.</summary>
        public static object Resolve(string path)
        {
            var parts = path.Split('.');
            for (int n = parts.Length; n > 0; n--)
            {
                Type type;
                try { type = FindType(string.Join(".", parts.Take(n))); } catch (ArgumentException) { continue; }
                object current = Find(type.FullName);
                foreach (var field in parts.Skip(n))
                {
                    var info = current.GetType().GetField(field, Any)
                        ?? throw new MissingFieldException(current.GetType().Name, field);
                    current = info.GetValue(current);
                }
                return current;
            }
            throw new ArgumentException("no type in " + path);
        }

        /// <summary>Types text into the InputField at a field path, as the keyboard would.</summary>
        public static void TypeText(string path, string text)
        {
            var target = Resolve(path);
            var input = target as InputField ?? (target as Component)?.GetComponent<InputField>()
                ?? (target as GameObject)?.GetComponent<InputField>();
            input.text = text;
            // A name box shows what is typed in its `text` object: the scene links that Text to the InputField.
            var box = target as Component ?? Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.gameObject == target as GameObject && b.GetType().GetField("text") != null);
            if (box != null && box.GetType().GetField("text")?.GetValue(box) is GameObject shown) shown.GetComponent<Text>().text = text;
            EngineHost.Run(0.1f);
        }

        /// <summary>
        /// What the screen shows now: every shown Text with something in it, and by name each shown object that the code
        /// shows or hides (a menu, block, dialog or alert) and that holds no such text.
        /// </summary>
        public static List<string> Shown()
        {
            var texts = Object.FindObjectsOfType<Text>().Where(t => !string.IsNullOrEmpty(t.text)).ToLookup(t => t.gameObject);
            var shown = new List<string>();
            foreach (var go in Object.FindObjectsOfType<GameObject>().Where(EngineHost.IsShown))
            {
                shown.AddRange(texts[go].Select(t => go.name + ": " + t.text));
                // A prefab's copy (a cell, a piece) is not named: `board` shows those.
                if (!texts[go].Any() && EngineHost.IsToggled(go) && !go.name.EndsWith("(Clone)")) shown.Add("[" + go.name + "]");
            }
            return shown;
        }

        /// <summary>
        /// The battle board as the player sees it, from the battle scene's own objects: rows y 6 to 0 of cells x 0 to 4 (side,
        /// type name, attack/life; `*` marks a cell in the selected piece's range), both benches and whose turn it is.
        /// </summary>
        public static List<string> Board()
        {
            var main = Object.FindObjectOfType<ChessBattleScene.MainController>();
            var cells = Object.FindObjectsOfType<ChessBattleScene.BattleMenu.Grid>().Where(g => EngineHost.IsShown(g.gameObject)).ToList();
            if (main == null || cells.Count == 0) return new List<string> { "no board shown" };
            Func<ChessBattleScene.BattleMenu.Elf, string> piece = elf => elf == null ? "." : (elf.GetTeam() == Common.Datacache.Team.Red ? "R:" : "B:")
                + Common.Elf_Chess.ElfDataController.GetInstance().GetElfData(elf.GetTypeId()).typeName + " " + elf.GetCurrentAttack() + "/" + elf.GetCurrentLife();
            var rows = main.battleMenu.elfGroup.GetComponent<ChessBattleScene.BattleMenu.ElfGroup>().allElfGroup;
            var board = new List<string> { "board: y 6 (top) to 0, x 0 to 4; cell x,y is Grid index x+(6-y)*5" };
            for (int y = 6; y >= 0; y--)
                board.Add("y" + y + ": " + string.Join(" | ", Enumerable.Range(0, 5).Select(x =>
                {
                    var row = rows[y].transform;
                    var elf = Enumerable.Range(0, row.childCount).Select(i => row.GetChild(i).GetComponent<ChessBattleScene.BattleMenu.Elf>())
                        .FirstOrDefault(e => e != null && EngineHost.IsShown(e.gameObject) && e.GetPosition().x == x);
                    var cell = cells.FirstOrDefault(g => g.x == x && g.y == y);
                    bool marked = cell != null && new[] { cell.deepBlueMark, cell.deepRedMark, cell.lightGreenMark }.Any(m => m.activeSelf);
                    return piece(elf) + (marked ? "*" : "");
                })));
            foreach (var (side, deck) in new[] { ("blue", main.battleMenu.blueDeckMenu), ("red", main.battleMenu.redDeckMenu) })
                board.Add(side + " bench: " + string.Join(" | ", deck.GetComponent<ChessBattleScene.BattleMenu.RestDeckMenu>().allDeck
                    .Select((slot, i) => i + ":" + piece(slot.GetComponent<ChessBattleScene.BattleMenu.RestDeck>().GetStoredElf()?.GetComponent<ChessBattleScene.BattleMenu.Elf>()))));
            board.Add("turn: " + main.roundMenu.GetCurrentRoundTeam() + " (round " + ChessBattleScene.DataController.GetInstance().GetCurrentRound() + ")");
            return board;
        }

        public static List<string> NewLog()
        {
            var lines = EngineHost.Log.Skip(logShown).ToList();
            logShown = EngineHost.Log.Count;
            return lines;
        }

        public static void Wait(float seconds) => EngineHost.Run(seconds);

        public static void Focus(bool isFocus)
        {
            EngineHost.SendApplicationFocus(isFocus);
            EngineHost.Run(0.5f);
        }

        public static int SceneIndex => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
    }
}
