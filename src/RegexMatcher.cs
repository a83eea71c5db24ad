/*
 * Compiles regexExp on every call and reports whether it matches anywhere in textToCheck.
 */
using System.Text.RegularExpressions;

namespace SolsaLin
{
    public static class RegexMatcher
    {
        public static bool IsMatch(string regexExp, string textToCheck)
        {
            Regex r = new Regex(regexExp);
            if (r.IsMatch(textToCheck))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
