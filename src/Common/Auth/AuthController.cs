/*
 * Validates user-entered nicknames, elf names, email addresses and passwords through a lazily
 * created singleton. Each check depends only on its string argument. They combine length bounds
 * with per-character rules built from IsEnglishLetter (ASCII A–Z and a–z), char.IsDigit and, for
 * names, the Unicode OtherLetter category.
 */
using System.Globalization;

namespace Common.Auth
{
    public class AuthController
    {
        private static AuthController instance;

        public AuthController()
        {

        }

        public static AuthController GetInstance()
        {
            if(instance == null)
            {
                instance = new AuthController();
            }

            return instance;
        }

        /// <summary>
        /// Accepts 1 to 10 UTF-16 chars. Each must be an ASCII letter, a Unicode decimal digit
        /// (char.IsDigit is not limited to 0–9) or an OtherLetter char such as a CJK ideograph or
        /// kana. Spaces, punctuation, accented Latin letters and surrogate halves fail, so
        /// characters outside the BMP never pass.
        /// </summary>
        public bool VerifyNickName(string name)
        {
            if(name == null)
            {
                return false;
            }

            if (name.Length < 1 || name.Length > 10)
            {
                return false;
            }

            foreach(char c in name)
            {
                UnicodeCategory category = char.GetUnicodeCategory(c);
                if (!IsEnglishLetter(c) && !char.IsDigit(c) && category != UnicodeCategory.OtherLetter)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same character rule as VerifyNickName, with an upper bound of 8. The length test does
        /// not reject 0, so an empty string returns true.
        /// </summary>
        public bool VerifyElfName(string name)
        {
            if(name == null)
            {
                return false;
            }

            if(name.Length < 0 || name.Length > 8)
            {
                return false;
            }

            foreach (char c in name)
            {
                UnicodeCategory category = char.GetUnicodeCategory(c);
                if (!IsEnglishLetter(c) && !char.IsDigit(c) && category != UnicodeCategory.OtherLetter)
                {
                    return false;
                }
            }

            return true;
        }

        public bool VerifyEmail(string email)
        {
            if (email.Length < 5)
            {
                return false;
            }

            // Rejects any run of consecutive dots and any space.
            if (email.Contains("..") || email.Contains(" "))
            {
                return false;
            }

            char[] cs = email.ToCharArray();

            // The first and last chars must be ASCII letters or digits, so an address cannot start
            // or end with '@', '.' or '_'.
            if (!IsEnglishLetter(cs[0]) && !char.IsDigit(cs[0]))
            {
                return false;
            }

            if (!IsEnglishLetter(cs[cs.Length - 1]) && !char.IsDigit(cs[cs.Length - 1]))
            {
                return false;
            }

            bool containAt = false;
            bool containDot = false;
            int lastDotIdx = 0;
            int firstAtIdx = 0;

            // A single pass records the first '@' and fails on a second one, records the last dot,
            // and rejects any char other than letters, digits, '_', '@' and '.'.
            for (int i = 0; i < cs.Length; i++)
            {
                if (cs[i] == '@')
                {
                    if (containAt == false)
                    {
                        containAt = true;
                        firstAtIdx = i;
                    }
                    else
                    {
                        return false;
                    }
                }

                if (cs[i] == '.')
                {
                    containDot = true;
                    lastDotIdx = i;
                }

                if (IsEnglishLetter(cs[i]) || char.IsDigit(cs[i]) || cs[i] == '_' || cs[i] == '@' || cs[i] == '.')
                {
                    // do nothing, just checking for invalid char
                    continue;
                }
                else
                {
                    return false;
                }
            }

            if (lastDotIdx <= firstAtIdx)
            {
                return false;
            }

            if (containAt == false || containDot == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts 8 to 16 chars made of ASCII letters or char.IsDigit digits. Symbols and spaces
        /// fail, and no mix of letters and digits is required.
        /// </summary>
        public bool VerifyPassword(string password)
        {
            if (password == null)
            {
                return false;
            }

            if (password.Length < 8 || password.Length > 16)
            {
                return false;
            }

            foreach (char c in password)
            {
                if (!IsEnglishLetter(c) && !char.IsDigit(c))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Counts only ASCII letters. Other scripts get into names only through the OtherLetter
        /// test.
        /// </summary>
        private bool IsEnglishLetter(char c)
        {
            if (c >= 'A' && c <= 'Z')
            {
                return true;
            }

            if (c >= 'a' && c <= 'z')
            {
                return true;
            }

            return false;
        }
    }
}
