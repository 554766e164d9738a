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
            if (target is Component box && box.GetType().GetField("text")?.GetValue(box) is GameObject shown) shown.GetComponent<Text>().text = text;
            EngineHost.Run(0.1f);
        }

        /// <summary>The texts the screen shows now: every active Text with something in it.</summary>
        public static List<string> Shown()
        {
            return Object.FindObjectsOfType<Text>().Where(t => !string.IsNullOrEmpty(t.text) && EngineHost.IsShown(t.gameObject))
                .Select(t => t.gameObject.name + ": " + t.text).ToList();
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
