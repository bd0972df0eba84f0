/*
 * Checks form input strings and returns a bool. Text must be non-empty unless the Empty variant is
 * used, phone and mail also accept an empty string, access codes are four digits, and numbers are
 * range-checked.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace MD2400SA.Utilities
{
    public static class ValidationUtilities
    {
        //ACCEPTS ACCENTED WORDS
        public static bool ValidateText(string txt)
        {
            bool condition = false;
            // Regex.Match runs first, so a null txt throws ArgumentNullException; an empty string
            // already fails the +.
            if (Regex.Match(txt, @"^[\x0A\x0D\x20-\x7D\xDF-\xE2\xE4\xE7-\xEF\xF2-\xF4\xF6\xF9-\xFC]+$", RegexOptions.IgnoreCase).Success && !string.IsNullOrEmpty(txt))
                condition = true;
            return condition;
        }

        public static bool ValidatePhone(string txt)
        {
            bool condition = false;
            if (Regex.Match(txt, @"^[a-zA-Z0-9-_./\s]+$", RegexOptions.IgnoreCase).Success || string.IsNullOrEmpty(txt))
                condition = true;
            return condition;
        }

        public static bool ValidateMail(string txt)
        {
            bool condition = false;
            // The domain needs two or more characters before its last dot and a final label of 2
            // to 4 letters, so a 6-letter final label fails.
            if (Regex.Match(txt, @"^[a-z0-9._-]+@[a-z0-9._-]{2,}\.[a-z]{2,4}$", RegexOptions.IgnoreCase).Success || string.IsNullOrEmpty(txt))
                condition = true;
            return condition;
        }

        public static bool ValidateTextEmpty(string txt)
        {
            bool condition = false;
            if (string.IsNullOrEmpty(txt))
                condition = true;
            else
                condition = ValidateText(txt);
            return condition;
        }

        public static bool ValidateAccesCode(string code)
        {
            bool condition = false;
            if (code.Length == 4)
            {
                // char.IsDigit also accepts non-ASCII decimal digits, and a null code throws at
                // Length.
                if (code.All(c => char.IsDigit(c)))
                    condition = true;
            }
            return condition;
        }

        public static bool ValidateNumber(string number, int min, int max)
        {
            bool condition = false;
            int res;
            // Bounds are inclusive and non-numbers fail: with 1 and 10, "10" passes and "11"
            // fails.
            if (int.TryParse(number, out res) && res >= min && res <= max)
                condition = true;
            return condition;
        }
    }
}
