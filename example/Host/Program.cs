using System;
using System.Linq;

namespace Host
{
    /// <summary>
    /// Starts the game as the Unity player would and reads typed lines:
    ///   tap Type [Handler] [index]    call the active component's OnClicked (or the named handler); OnToggle flips its Toggle first
    ///   type Type.field.field text    type text into the InputField at that field path
    ///   wait seconds                  let simulated time pass
    ///   focus true|false              the app gains or loses focus
    ///   show                          print the texts on screen and the shown menus, blocks, dialogs and alerts
    ///   board                         print the battle board: each row's pieces (side, type, attack/life), both benches, whose turn
    ///   log                           print the new log lines
    ///   scene                         print the loaded scene's build index
    ///   quit
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            // Without the setting, the game's requests go to the game server stand-in of the README's start, not to Base/Config.cs's hosts.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STANDIN_SERVER_ORIGIN")))
                Environment.SetEnvironmentVariable("STANDIN_SERVER_ORIGIN", "http://127.0.0.1:5055");
            Player.Start();
            Print(Player.NewLog());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#")) continue;
                try
                {
                    switch (words[0])
                    {
                        case "tap":
                            var args = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            Player.Tap(args[1], args.Length > 2 && !char.IsDigit(args[2][0]) ? args[2] : "OnClicked",
                                int.TryParse(args.Last(), out var index) && args.Length > 2 ? index : 0);
                            break;
                        case "type": Player.TypeText(words[1], words.Length > 2 ? words[2] : ""); break;
                        case "wait": Player.Wait(float.Parse(words[1])); break;
                        case "focus": Player.Focus(bool.Parse(words[1])); break;
                        case "show": Print(Player.Shown()); continue;
                        case "board": Print(Player.Board()); continue;
                        case "log": break;
                        case "scene": Console.WriteLine("scene " + Player.SceneIndex); continue;
                        case "quit": UnityEngine.EngineHost.SendApplicationQuit(); return 0;
                        default: Console.WriteLine("? " + line); continue;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + (e.InnerException ?? e).Message);
                }
                Print(Player.NewLog());
            }
            return 0;
        }

        static void Print(System.Collections.Generic.IEnumerable<string> lines)
        {
            foreach (var l in lines) Console.WriteLine("  " + l);
        }
    }
}
