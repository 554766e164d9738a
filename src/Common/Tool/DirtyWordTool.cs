using System.IO;

namespace Common.Tool
{
    /// <summary>
    /// Checks names against the banned words in Resources/DirtyWords.txt (one a line), which ships
    /// beside this assembly.
    /// </summary>
    public class DirtyWordTool
    {
        private static DirtyWordTool instance;
        private string[] dirtyWords;

        public static DirtyWordTool GetInstance()
        {
            if (instance == null)
            {
                instance = new DirtyWordTool();
                string folder = Path.GetDirectoryName(typeof(DirtyWordTool).Assembly.Location);
                instance.dirtyWords = File.ReadAllLines(Path.Combine(folder, "Resources/DirtyWords.txt"));
            }
            return instance;
        }

        /// <summary>
        /// True when any listed word appears anywhere in the text, ignoring letter case.
        /// </summary>
        public bool IsContainDirtyWord(string text)
        {
            string lowerText = text.ToLower();
            for (int i = 0; i < dirtyWords.Length; i++)
            {
                string word = dirtyWords[i].Trim().ToLower();
                if (word != string.Empty && lowerText.Contains(word))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
